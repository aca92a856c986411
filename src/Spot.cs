/*
 * Handles input on each spot: dragging slides the spot's whole row or column with wrap-around, a
 * quick re-click after a slide collects a region, and clicks on shape spots pick up their shape. A
 * slide starts with no axis, commits to X or Y on the first dominant movement, and restarts on the
 * other axis when the pointer drifts past dragAxisSwitchRadius. EndSlide snaps moved spots to
 * whole units, writes each into ShapeSlide.grid at its new cell and records releaseTime for
 * re-click detection.
 */
using UnityEngine;

public class Spot : MonoBehaviour {

	public int colorIdx;
	public bool isShape;
	public bool isDropSpot;
	
	Axis slideAxis = Axis.Unspecified;

	/// <summary>
	/// nullVector2 in touchStartPosScreen marks that no slide is in progress.
	/// </summary>
	Vector2 touchStartPosScreen, nullVector2 = new Vector2(-1, -1);
	Vector3 touchStartPosWorld;
	Vector3 preSlidePos;
	Transform slideGroup;
	IntVector2 gridPos;
	Vector3 slideGroupTouchOffset;
	/// <summary>
	/// Infinity until a slide ends, so a first click never counts as a quick re-click.
	/// </summary>
	float releaseTime = Mathf.Infinity;

    int dimensionSize;
    int boardX;
    float dragAxisSwitchRadius;

	// Use this for initialization
	void Start () {
		touchStartPosScreen = nullVector2;

        // These are copied once at Start, so later changes in ShapeSlide do not reach existing
        // spots.
        dimensionSize = ShapeSlide.me.dimensionSize;
        boardX = ShapeSlide.me.boardX;
        dragAxisSwitchRadius = ShapeSlide.me.dragAxisSwitchRadius;
	}

	void OnMouseDown()
	{
		//Trigger move stuff
		if (isDropSpot)
		{
			return;
		}
		if (isShape)
		{
			ShapeSlide.PickUpShape (transform.parent);
		}
		else if (releaseTime != Mathf.Infinity && Time.time - releaseTime < 0.15f)
		{
			ShapeSlide.CollectShape(transform);
		}
		else
		{
			StartSlide ();
		}
	}

	void StartSlide()
	{
		if (Util.OnMobile)
		{
			touchStartPosScreen = Input.touches[0].position;
		}
		else
		{
			touchStartPosScreen = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		}
		touchStartPosWorld = Camera.main.ScreenToWorldPoint (new Vector3 (touchStartPosScreen.x,touchStartPosScreen.y, 1));
		gridPos = ShapeSlide.GetGridCoordinatesFromSpot(transform);
		GetSlideGroup ();
	}

	void GetSlideGroup()
	{
		// While the axis is Unspecified this groups the column; ResetSlideGroup regroups once an
		// axis is chosen.
		slideGroup = Util.CreateGroup (ShapeSlide.GetGridLine (gridPos, slideAxis));
		slideGroupTouchOffset = Camera.main.ScreenToWorldPoint ((Util.OnMobile ? new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0) : Input.mousePosition) + Vector3.forward) - slideGroup.position;
		slideGroupTouchOffset = new Vector3 (slideGroupTouchOffset.x, slideGroupTouchOffset.y, 0);
		preSlidePos = slideGroup.position;
		slideGroup.parent = ShapeSlide.boardContainer;
	}

	void ResetSlideGroup(Axis axis, bool endSlide = false)
	{
		// When switching axes mid-drag, EndSlide first commits the current offset to the grid.
		if (endSlide) EndSlide();
		slideAxis = axis;
		// The group returns to its start before unparenting, so the spots go back to their cells.
		slideGroup.position = preSlidePos;
		for (int i = slideGroup.childCount - 1; i >= 0; i--) slideGroup.GetChild(i).parent = ShapeSlide.boardContainer;
		Destroy (slideGroup.gameObject);
		if (endSlide) //This is called from inside the Update function - if we don't restart the slide here, it won't take effect until the next interrupt
		{
			StartSlide();
		}
		else
		{
			GetSlideGroup();
		}
	}

	void Update()
	{
		if (touchStartPosScreen != nullVector2) //If currently sliding
		{
			if (Util.OnMobile)
			{
				if (Input.touchCount == 0) {EndSlide(); return;}
			}
			else
			{
				// Also checking ButtonDown keeps the slide alive on the frame the press begins.
				if (!Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0)) {EndSlide(); return;}
			}

			//Deal with mouse input
			Vector2 touchPosScreen = Util.OnMobile ? Input.touches[0].position : new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			Vector2 touchDistance = touchPosScreen - touchStartPosScreen;

			//Switch axes if they move the mouse far enough
			if (slideAxis == Axis.X)
			{
				// Vertical drift past the radius commits the horizontal move and restarts the
				// slide on Y.
				if (Mathf.Abs(touchDistance.y) > dragAxisSwitchRadius)
				{
					ResetSlideGroup (Axis.Y, true);
				}
				else
				{
					//Move actual shape
					slideGroup.position = new Vector3(
						preSlidePos.x + (Camera.main.ScreenToWorldPoint(new Vector3 (touchPosScreen.x,0, 1)) - touchStartPosWorld).x, 
						preSlidePos.y,
						preSlidePos.z);

					//Wrap
					foreach (Transform t in slideGroup)
					{
						Vector3 pos = t.position;
						// With size 10 and boardX -5, columns span world x -10 to -1, so a spot
						// beyond -0.5 wraps left by 10 and one below -10.5 wraps right.
						if (pos.x > (dimensionSize / 2) + boardX - .5f)
						{
							t.position = new Vector3 (pos.x - dimensionSize, pos.y, 0);
						}
						else if (pos.x < (dimensionSize / -2) + boardX - .5f)
						{
							t.position = new Vector3 (pos.x  + dimensionSize, pos.y, 0);
						}
					}
				}
			}
			else if (slideAxis == Axis.Y)
			{
				if (Mathf.Abs(touchDistance.x) > dragAxisSwitchRadius)
				{
					ResetSlideGroup (Axis.X, true);
				}
				else
				{
					slideGroup.position = new Vector3 (
						preSlidePos.x,
						preSlidePos.y + (Camera.main.ScreenToWorldPoint (new Vector3 (0,touchPosScreen.y, 1)) - touchStartPosWorld).y, 
						preSlidePos.z);
					
					foreach (Transform t in slideGroup)
					{
						Vector3 pos = t.position;
						// Rows span y -5 to 4 for size 10, so the wrap limits are 4.5 and -5.5.
						if (pos.y > (dimensionSize / 2) - .5f)
						{
							t.position = new Vector3 (pos.x, pos.y - dimensionSize, 0);
						}
						else if (pos.y < (dimensionSize / -2) - .5f)
						{
							t.position = new Vector3 (pos.x, pos.y + dimensionSize, 0);
						}
					}
				}
			}
			else if (slideAxis == Axis.Unspecified)
			{
				// Equal distances, including zero on the first frame, leave the axis unspecified.
				if (Mathf.Abs(touchDistance.x) > Mathf.Abs(touchDistance.y))
				{
					ResetSlideGroup (Axis.X, false);
				}
				else if (Mathf.Abs(touchDistance.y) > Mathf.Abs(touchDistance.x))
				{
					ResetSlideGroup (Axis.Y, false);
				}
			}
		}
	}

	void EndSlide()
	{
		//This is where we will end the slide and put it into the grid for real
		touchStartPosScreen = nullVector2;
		slideAxis = Axis.Unspecified;
		for (int i = slideGroup.childCount - 1; i >= 0; i--)
		{
			Transform child = slideGroup.GetChild(i);
			child.position = new Vector3(Mathf.RoundToInt(child.position.x), Mathf.RoundToInt(child.position.y), 0);
			// World to grid: x -10 with boardX -5 and size 10 gives column 0, y -5 gives row 0.
			ShapeSlide.grid [Mathf.RoundToInt(child.position.x - boardX + dimensionSize / 2), 
         		             Mathf.RoundToInt(child.position.y + dimensionSize / 2)] = child;
			child.parent = ShapeSlide.boardContainer;
		}
		Destroy (slideGroup.gameObject);

		releaseTime = Time.time;
	}

	public void UpdateToColorScheme()
	{
		// Reapplies the color for the stored index from the current scheme.
		renderer.material.color = ShapeSlide.CurrentColorScheme.colors[colorIdx];
	}
}
