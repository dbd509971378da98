/*
 * Declares a scroll callback that receives the first and last visible item indices.
 */
using LitJson;

public interface OnScrollListener
{
	void onScroll (int firstVisibleItem, int lastVisibleItem);
}
