using UnityEngine;

/// <summary>
/// Paged view of the statistics screen, turned by its buttonStatPagination buttons. The base
/// keeps the page index within the page count; a view draws its pages in showPage, or replaces
/// gotoNext and gotoPrev altogether.
/// </summary>
public class StatView : MonoBehaviour {

	protected int pageIndex;
	protected int pageCount;

	public virtual void gotoNext() {
		showPage(pageIndex + 1);
	}

	public virtual void gotoPrev() {
		showPage(pageIndex - 1);
	}

	/// <summary>
	/// Moves to pPage, kept between the first and the last page.
	/// </summary>
	protected virtual void showPage(int pPage) {
		pageIndex = Mathf.Clamp(pPage, 0, Mathf.Max(pageCount - 1, 0));
	}
}
