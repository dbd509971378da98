using LitJson;
using FileUtil;

public interface OnScrollListener
{
	void onScroll (int firstVisibleItem, int BottomInvisibleCount);
}
