using UnityEngine;

/**
 * 音效 背景音乐
 */ 
public class AudioController : MonoBehaviour {

    /// <summary>
    /// Values index into sounds, so the order of that array must match them. PAGE_CHANGE and
    /// SHOW_DIALOG both use 0 and play the same clip.
    /// </summary>
    private const int PAGE_CHANGE = 0;

    //背景音乐
    public AudioSource music1;
    public AudioSource music2;

    //音效
    public AudioSource[] sounds;

    /// <summary>
    /// Some indices are shared: 2 serves both ladder match and team room found, and 5 serves both
    /// timers.
    /// </summary>
    private const int SHOW_DIALOG = 0;
    private const int CLICK_SOUND = 1;
    private const int LADDER_MATCHED = 2;
    private const int TEAMBATTLE_FUND_ROOM = 2;
    private const int LADDER_RESULT_SUCCESS = 3;
    private const int LADDER_RESULT_FAIL = 4;
    private const int LADDER_SELECT_TOPIC_TIMER = 5;
    private const int ANSWER_TIMER = 5;
    private const int TEAMBATTLE_DETAIL_REWARD = 6;
    private const int SEND_EMOTION = 7;
    private const int ANSWER_RIGHT = 8;
    private const int ANSWER_WRONG = 9;

    bool isMusicOpen;
    bool isSoundOpen;

    bool isInGame;

    void Awake() {
        isMusicOpen = LightDataRefrence.GetGameMusicStatus();
        isSoundOpen = LightDataRefrence.GetGameSoundStatus();
    }//end void

    void Start() {
        PlayMusic1();
    }//end void

    void PlayMusic1() {
        if (! isMusicOpen) {
            return;
        }//end if
        if (!music1.isPlaying) {
            music1.Play();
        }//end if
    }//end void PlayMusic1

    void StopMusic1() {
        if (music1.isPlaying) {
            music1.Stop();
        }//endif
    }//end void StopMusic1

    void PlayMusic2() {
        if (! isMusicOpen) {
            return;
        }//end if
        if (!music2.isPlaying) {
            music2.Play();
        }//end if
    }//end void PlayMusic2

    /// <summary>
    /// Returns early when music is off, which is why setMusicStatus stops music2 before clearing
    /// the flag.
    /// </summary>
    void StopMusic2() {
        if (!isMusicOpen) {
            return;
        }//end if
        if (music2.isPlaying) {
            music2.Stop();
        }//endif
    }//end void StopMusic2

    public void StartGame() {
        isInGame = true;
        PlayMusic2();
        StopMusic1();
    }//end void

    public void StopGame() {
        isInGame = false;
        PlayMusic1();
        StopMusic2();
    }//end void

    public void setMusicStatus(bool isOpen) {
        // Must run before isMusicOpen is updated; once the flag is false, StopMusic2 does nothing.
        if (!isOpen) {
            StopMusic2();
        }//end if
        isMusicOpen = isOpen;
        if (isOpen) {
            if (isInGame) {
                PlayMusic2();
            } else {
                PlayMusic1();
            }//end if else
        } else {
            StopMusic1();
        }//end if else
    }//end void

    public void SetSoundStatus(bool isOpen) {
        isSoundOpen = isOpen;
        if (!isOpen) {
            foreach (AudioSource sound in sounds) {
                if (sound.isPlaying) {
                    sound.Stop();
                }//end if
            }//end for
        }//end if else
    }//end void

    void Update() {

    }//end void

    /// <summary>
    /// Awake has already loaded the flags. The Play methods check isMusicOpen and skip a source
    /// already playing, so Start calling PlayMusic1 again is harmless.
    /// </summary>
    void OnEnable() {
        if (isInGame) {
            PlayMusic2();
        } else {
            PlayMusic1();
        }//end if else
    }//end void OnEnable

    /// <summary>
    /// Only channels that are switched on are stopped here; turning a channel off already stopped
    /// its sources.
    /// </summary>
    void OnDisable() {
        if (isMusicOpen) {
            StopMusic1();
            StopMusic2();
        }//end if if sound
        if (isSoundOpen) {
            foreach (AudioSource sound in sounds) {
                if (sound.isPlaying) {
                    sound.Stop();
                }//end if
            }//end for
        }//end if else
    }//end void OnDisable

    public void AudioPageChange() {
        PlaySound(PAGE_CHANGE);
    }//end void

    public void AudioShowDialog() {
        PlaySound(SHOW_DIALOG);
    }

    public void AudioClickSound() {
        PlaySound(CLICK_SOUND);
    }

    public void AudioLadderMatchSuccess() {
        PlaySound(LADDER_MATCHED);
    }

    public void AudioTeamBattleFindRoom() {
        PlaySound(TEAMBATTLE_FUND_ROOM);
    }

    public void AudioResultSuccess() {
        PlaySound(LADDER_RESULT_SUCCESS);
    }

    public void AudioResultFail() {
        PlaySound(LADDER_RESULT_FAIL);
    }

    public void AudioLadderSelectTopicTimer() {
        PlaySound(LADDER_SELECT_TOPIC_TIMER);
    }

    public void AudioAnswerTimer() {
        PlaySound(ANSWER_TIMER);
    }

    public void AudioTeamBattleReward() {
        PlaySound(TEAMBATTLE_DETAIL_REWARD);
    }

    public void AudioSendEmotion() {
        PlaySound(SEND_EMOTION);
    }

    public void AudioAnswerRight() {
        PlaySound(ANSWER_RIGHT);
    }

    public void AudioAnswerWrong() {
        PlaySound(ANSWER_WRONG);
    }

    /// <summary>
    /// Indices past the end of sounds are ignored. A clip that is playing restarts from the
    /// beginning.
    /// </summary>
    void PlaySound(int index) {
        if (!isSoundOpen) {
            return;
        }//end if

        if (index >= sounds.Length) {
            return;
        }
        if (sounds[index].isPlaying) {
            sounds[index].Stop();
        }//end if
        sounds[index].Play();
    }//end void

}//eng public class
