/// <summary>
/// 性别：1 男，0 女
/// </summary>
public enum ALKnowledgeSexType
{
    ALKnowledgeSexTypeFemale = 0,
    ALKnowledgeSexTypeMale = 1
}
