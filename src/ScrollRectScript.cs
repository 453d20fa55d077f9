/*
 * Lays out a horizontal ScrollRect's children side by side and snaps the content so one item is
 * centred after each drag. Awake builds the items and positions arrays, and ScrollTo, nearest,
 * GetSelected and OnEndDrag all index into them. OnEndDrag starts a timed tween that Update plays
 * out. OnBeginDrag cancels that tween so it does not fight the user's drag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectScript : MonoBehaviour, IBeginDragHandler, IEndDragHandler {
	public float gap;
	public bool inverseOrder = false;
	public GameObject selectButton;
	private Text selectButtonCaption;

	private ScrollRect scroll;
	private RectTransform[] items;
	private float[] positions;

	private bool scrolling;
	private float startTime;
	private float startPosition;
	private float targetPosition;

	public float scrollDuration = 0.25f;

	private void Awake () {
		scroll = GetComponent<ScrollRect>();

		Vector2 viewportSize = ((RectTransform)scroll.transform).rect.size;
		float halfViewport = viewportSize.x / 2;

		float x = halfViewport;
		float previousHalfItem = 0.0f;

		int count = scroll.content.childCount;
		items = new RectTransform[count];
		positions = new float[count];

		for (int i = 0; i < count; i++) {
			
			// With inverseOrder the last child is laid out first, so items and positions run
			// opposite to the hierarchy order.
			int idx = inverseOrder ? count - i - 1 : i;
			items[i] = (RectTransform)scroll.content.GetChild(idx);
			float width = items[i].rect.width;

			// Centres are spaced by half the previous width, half this width and gap: widths 100
			// then 60 with gap 10 move x by 50+30+10 = 90.
			if (i > 0) {
				previousHalfItem += width / 2;
				x += previousHalfItem + gap;
			}

			items[i].anchoredPosition = new Vector2(x, items[i].anchoredPosition.y);
			// This is the content offset that puts the item's centre at the viewport centre, so
			// the first item gets 0.
			positions[i] = -(x - halfViewport);
			previousHalfItem = width / 2;
		}

		// centering last item
		scroll.content.sizeDelta = new Vector2(x + halfViewport, viewportSize.y);

		selectButtonCaption = selectButton.GetComponent<Text>();
	}

	public void ScrollTo(string identifier) {
		for (int i = 0; i < items.Length; i++) {
			// An identifier that matches no item leaves the position unchanged.
			if (items[i].GetComponent<SelectableScript>().identifier == identifier) {
				scrollPosition = positions[i];
				break;
			}
		}
	}

	private float scrollPosition {
		get {
			return scroll.content.anchoredPosition.x;
		}
		set {
			scroll.content.anchoredPosition = new Vector2(value, scroll.content.anchoredPosition.y);
		}
	}

	/// <summary>
	/// Ties keep the earlier index, and an empty array returns 0.
	/// </summary>
	private int nearest(float x) {
		float minDistance = float.PositiveInfinity;
		int minIdx = 0;
		for (int i = 0; i < positions.Length; i++) {
			float distance = Mathf.Abs(positions[i] - x);
			if (distance < minDistance) {
				minDistance = distance;
				minIdx = i;
			}
		}
		return minIdx;
	}

	public void OnBeginDrag(PointerEventData data) {
		scrolling = false;
	}

	public void OnEndDrag(PointerEventData data) {
		startTime = Time.timeSinceLevelLoad;
		startPosition = scroll.content.anchoredPosition.x;
		// Half the fling velocity is added as a projected landing point, so a fast swipe can snap
		// past the closest item.
		targetPosition = positions[nearest(startPosition + scroll.velocity.x / 2)];
		scrolling = true;
		// Zeroing velocity stops the ScrollRect's own inertia from moving the content during the
		// tween.
		scroll.velocity = Vector2.zero;
	}
	
	public void OnScroll(Vector2 value) {
		selectButtonCaption.text = GetSelected().ButtonCaptionText();
	}

	void Update () {
		if (scrolling) {
			float delta = Time.timeSinceLevelLoad - startTime;
			scrollPosition = Mathf.Lerp(startPosition, targetPosition, delta / scrollDuration);
			// Lerp clamps its factor at 1, so the last frame lands exactly on targetPosition
			// before scrolling stops.
			scrolling = delta < scrollDuration;
		}
	}

	public SelectableScript GetSelected() {
		return items[nearest(scroll.content.anchoredPosition.x)].GetComponent<SelectableScript>();
	}

	public void Select() {
		GetSelected().Select();
	}

}
