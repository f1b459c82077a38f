/*
 * Makes a ScrollRect's pages wrap around endlessly and settle on the page nearest a center marker.
 * Start adds every child LayoutElement to menuPages and measures page spacing from the first two.
 * Each frame, pages more than 1200 units past the center jump by the full strip width to the other
 * end, the closest page is found, and the content eases toward it. Easing runs only after the
 * first mouse press and while StartDrag and EndDrag report no drag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(ScrollRect))]
public class ScrollSnap : MonoBehaviour {


	private RectTransform panel;
	public List<RectTransform> menuPages;
	public RectTransform center;


	public float[] distance;
	public float[] distReposition;
	private bool dragging = false;
	private int menuPagesDistance;
	private int minButtonNum;
	private int menuPagesLength;
	private bool DidTouch = false;


	void Start()
	{
		panel = GetComponent<ScrollRect>().content;

		foreach(LayoutElement obj in panel.GetComponentsInChildren<LayoutElement>())
		{
			menuPages.Add(obj.GetComponent<RectTransform>());
		}
		menuPagesLength = menuPages.Count;
		distance = new float[menuPagesLength];
		distReposition = new float[menuPagesLength];
		// Spacing comes from the first two pages, so at least two are needed and wrapping assumes
		// even spacing.
		menuPagesDistance = (int)Mathf.Abs(menuPages[1].GetComponent<RectTransform>().anchoredPosition.x - menuPages[0].GetComponent<RectTransform>().anchoredPosition.x);
		
	}

	void Update()
	{
		UpdateScrollRect();
		

		// Until the first press, snapping is skipped; the flag never resets.
		if (DidTouch == false && Input.GetMouseButtonDown(0)) {
			
			DidTouch = true;
		}

	}

	void UpdateScrollRect()
	{
		for(int i = 0; i < menuPages.Count; i++)
		{
			// Positive when the page lies left of the center in world x.
			distReposition[i] = center.GetComponent<RectTransform>().position.x - menuPages[i].GetComponent<RectTransform>().position.x;
			distance[i] = Mathf.Abs(distReposition[i]);

			if (distReposition[i] > 1200)
			{
				float curX = menuPages[i].GetComponent<RectTransform>().anchoredPosition.x;
				float curY = menuPages[i].GetComponent<RectTransform>().anchoredPosition.y;

				// Count times spacing places the page past the far end: five pages 300 apart shift
				// by 1500.
				Vector2 newAnchoredPos = new Vector2(curX + (menuPagesLength * menuPagesDistance), curY);

				menuPages[i].GetComponent<RectTransform>().anchoredPosition = newAnchoredPos;
			}

			if (distReposition[i] < -1200)
			{
				float curX = menuPages[i].GetComponent<RectTransform>().anchoredPosition.x;
				float curY = menuPages[i].GetComponent<RectTransform>().anchoredPosition.y;

				Vector2 newAnchoredPos = new Vector2(curX - (menuPagesLength * menuPagesDistance), curY);

				menuPages[i].GetComponent<RectTransform>().anchoredPosition = newAnchoredPos;
			}
		}

		float minDistance = Mathf.Min(distance); // get the min distance

		for(int a = 0; a < menuPages.Count; a++)
		{

			// On ties the last matching index wins.
			if(minDistance == distance[a])
			{
				minButtonNum = a;
			}
		}

		if (!dragging && DidTouch)
		{
			// Negating the page's anchored x moves the content opposite the page's offset within
			// it.
			LerpTomenuPages(-menuPages[minButtonNum].GetComponent<RectTransform>().anchoredPosition.x);
		}

	}


	void LerpTomenuPages(float position)
	{
		// Each frame covers deltaTime*5 of the remaining gap, about 8% at 60 fps, so motion slows
		// near the target.
		float newX = Mathf.Lerp(panel.anchoredPosition.x, position, Time.deltaTime * 5f);
		Vector2 newPosition = new Vector2(newX, panel.anchoredPosition.y);

		panel.anchoredPosition = newPosition;

		Debug.Log("Lerping Derping at: " + Time.time);
	}

	public void StartDrag()
	{
		dragging = true;
	}

	public void EndDrag()
	{
		dragging = false;
	}
}
