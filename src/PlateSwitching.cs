/*
 * Runs the plate stack and the turntable plate. A touch drags the front plate along an in-spline
 * toward the turntable. Past a threshold, or on release, that plate is switched onto the turntable
 * while the old plate shrinks away. A tap on the stack instead throws the front plate along an
 * out-spline. Touch handlers only change drag state and start animations, and Update advances each
 * animation from its own 0-to-1 timer every frame. Each switch or scrap shifts the shared stack
 * list and adds a plate at the back, chosen by GetNextIndex.
 */
using System.Collections.Generic;
using PlaygroundSplines;
using UnityEngine;

public class PlateSwitching : MonoBehaviour
{
	[Header("References")]
	public Transform[] plateStandTransforms;
	public Collider plateSwitchingCollider;
	public PlaygroundSpline plateInPath;
	public PlaygroundSpline plateOutPath;
	public SplineExtensionDirectionVector plateInPathDir;
	public SplineExtensionDirectionVector plateOutPathDir;
	public SpinningPlate spinningPlate;
	public PresentationPlate[] presentationPlates;

	private AnimationCurveHub.Plating _curves;
	private PlatingStation _platingStation;
	private FoodGrid _mainFoodGrid;
	private AudioHubRestaurant.Presentation _audio;

	[Header("Vars")]
	private STTouch _plateTouch;
	private bool _hintPlateSwitch = false;

	private bool _isSwitchingInCurrentPlate = false;
	private bool _isRemovingPreviousPlate = false;
	private bool _isAppearingBottomPlate = false;

	private float _currentPlateTimeOnPath = 0f;
	private Vector2 _touchReposition;
	private Vector2 _touchViewportReposition;
	private Vector2 _touchViewportDelta;
	private int _stackCount;

	[Header("Time Settings")]

	public float liftTime = 0.3f;
	public float dropTime = 0.4f;
	public float liftDropWeightTime = 0.2f;

	public float pathTime = 0.5f;
	public float bouncePlateInTime = 0.5f;

	public float removePreviousPlateTime = 0.5f;
	public float appearNextPlateTime = 0.5f;

	public float scrapNextPlateTime = 0.5f;

	[Header("Interaction Settings")]
	public float liftAmount = 0.5f;

	/// <summary>
	/// Plate shrinking away after a switch; cleared by RemovePreviousPlateEnd, and GetNextIndex
	/// skips its index while it is set.
	/// </summary>
	private PresentationPlate _previousMainPlate;
	/// <summary>
	/// Plate on the turntable, or null before the first switch and after
	/// ReleaseCurrentPresentationPlate.
	/// </summary>
	private PresentationPlate _selectedMainPlate;
	/// <summary>
	/// Front plate of the stack, the one the drag moves; after each switch or scrap it becomes the
	/// plate that was second in the stack.
	/// </summary>
	private PresentationPlate _nextPresentationPlate;

	/// <summary>
	/// Index i holds the plate on plateStandTransforms[i] and index 0 is the front plate; each
	/// change removes one entry and adds one, so the count stays equal to the stand count.
	/// </summary>
	private List<PresentationPlate> _visiblePlateStack;
	/// <summary>
	/// Plates still travelling along the out-spline; Update removes each one when its timer passes
	/// 1.
	/// </summary>
	private List<PresentationPlate> _scrappedPlates;

	/// <summary>
	/// -1 until the first switch, so GetNextIndex has nothing to skip for it.
	/// </summary>
	private int _selectedPresentationPlateIndex = -1;
	private int _nextPresentationPlateIndex = -1;

	private float _previousPlateRemoveT;
	private float _nextPlateAppearT;
	/// <summary>
	/// Front plate's progress along the in-spline, 0 at the stack; the drag curve sets it while
	/// touching, and after release it runs back toward 0 at one unit per second.
	/// </summary>
	private float _nextPlateDragT;

	/// <summary>
	/// Lift animation time: climbs over liftTime while touched and falls over dropTime after
	/// release.
	/// </summary>
	private float _liftPlateT;

	private void Awake()
	{
		// The stack holds one plate per stand, so presentationPlates needs at least that many
		// entries.
		_stackCount = plateStandTransforms.Length;

		_visiblePlateStack = new List<PresentationPlate>(_stackCount);
		_scrappedPlates = new List<PresentationPlate>(3);

		_pathInPos = plateInPath.GetPoint(0f);

		// Every plate first gets its own inactive instance; only the first _stackCount are then
		// shown on the stands.
		for (int i = 0; i < presentationPlates.Length; i++)
		{
			PresentationPlate plate = this.presentationPlates[i];
			plate.Init(this.transform, i);
		}

		for (int i = 0; i < _stackCount; i++)
		{
			float t = 1f - ((float)i / (_stackCount - 1));
			
			PresentationPlate plate = presentationPlates[i];

			plate.instanceGameObject.SetActive(true);
			plate.standPositionTransform = plateStandTransforms[i];

			// Plates start on the stands at half size, and their appearPlateT is still 0, so the
			// appear loop in Update also grows them in through its curve.
			plate.instanceTransform.position = plate.GetPlateStandPosition();
			plate.instanceTransform.localScale = plate.stackScale;
			plate.stackRotation = plate.standPositionTransform.rotation;
			plate.instanceTransform.rotation = plate.stackRotation;

			_visiblePlateStack.Add(plate);
		}

		// The front of the stack is the first plate the player can drag.
		_nextPresentationPlate = _visiblePlateStack[0];
	}

	void Start()
	{
		_platingStation = RootBehaviour<Game>.Instance.stationManager.GetStation(StationType.PlatePresentation) as PlatingStation;
		_mainFoodGrid = _platingStation.mainFoodGrid;

		_curves = RootBehaviour<Game>.Instance.animationCurveHub.plating;

		_audio = AudioHub.restaurant.presentation;

		// Cached so Update can clamp each plate's jump timer to the curve's length.
		_stackJumpDuration = _curves.plateSwitchStackJump.Duration();

		Tracking.nrOfPresentationPlates = presentationPlates.Length;
	}

	private float _stackJumpDuration;

	private Vector3 _pathInPos;

	void Update()
	{
		// shelf jump

		for (int i = 0; i < _visiblePlateStack.Count; i++)
		{
			// Eases each stack plate toward its stand plus the jump-curve offset; the drag code
			// later in this method overwrites the front plate's position, so that placement wins
			// for it.
			PresentationPlate plate = _visiblePlateStack[i];

			if (plate.stackJumpT < 1f)
			{
				plate.stackJumpT += Time.deltaTime;

				// AppearBottomPlateStart sets these timers negative, so lower plates begin their
				// jump slightly later; once the whole curve has played, the offset is 0.
				if (plate.stackJumpT > _stackJumpDuration)
				{
					plate.stackJumpT = _stackJumpDuration;
				}
			}

			float yOffset = plate.stackJumpT < _stackJumpDuration ? _curves.plateSwitchStackJump.Evaluate(plate.stackJumpT) : 0f;
			// The 12 * deltaTime factor gives a frame-scaled ease rather than a snap, so plates
			// glide to a new stand.
			plate.instanceTransform.position = Vector3.Lerp(plate.instanceTransform.position, plate.GetPlateStandPosition() + new Vector3(0f, yOffset), 12f * Time.deltaTime);
		}

		// scraping away

		if (_scrappedPlates.Count > 0)
		{
			// Walks backwards because ScrapPlateEnd removes the current plate from the list.
			for (int i = _scrappedPlates.Count - 1; i > -1; i--)
			{
				PresentationPlate plate = _scrappedPlates[i];

				if (plate.scrapPlateT < 1f)
				{
					// Example: scrapNextPlateTime 0.5 adds 2 units per second, so the throw takes
					// half a second.
					plate.scrapPlateT += Time.deltaTime / scrapNextPlateTime;
					plate.lift = Mathf.Lerp(plate.lift, 0f, 6f * Time.deltaTime);

					if (plate.scrapPlateT > 1f)
					{
						ScrapPlateEnd(plate);
						continue;
					}

					// The plate follows the out-spline, turned to face its direction and scaled by
					// the scrap curve, while its leftover drag lift eases to 0.
					Vector3 p = plateOutPath.GetPoint(plate.scrapPlateT);
					Vector3 d = plateOutPathDir.GetInterpolatedDirectionVector(plate.scrapPlateT);

					plate.instanceTransform.position = p + new Vector3(0f, plate.lift);
					plate.instanceTransform.rotation = plate.stackRotation * Quaternion.LookRotation(Vector3.forward, d);
					plate.instanceTransform.localScale = plate.stackScale * _curves.plateScrapScaleCurve.Evaluate(plate.scrapPlateT);
				}
			}
		}

		if (_isRemovingPreviousPlate)
		{
			if (_previousPlateRemoveT < 1f)
			{
				_previousPlateRemoveT += Time.deltaTime / removePreviousPlateTime;

				if (_previousPlateRemoveT > 1f)
				{
					// Ends the shrink; the return skips the rest of this frame's update, so the
					// other animations resume on the next frame.
					RemovePreviousPlateEnd();
					_previousPlateRemoveT = 1f;
					return;
				}
				else
				{
					float scale = _curves.plateSwitchPreviousPlateRemoveCurve.Evaluate(_previousPlateRemoveT);

					_previousMainPlate.instanceTransform.localScale = _previousMainPlate.presentationScale * scale;
				}
			}
		}

		if (_isSwitchingInCurrentPlate)
		{
			if (_currentPlateTimeOnPath < 1f)
			{
				// Starts from the drag progress copied in SwitchPlateStart, so a plate dragged
				// halfway only covers the rest of the path.
				_currentPlateTimeOnPath += Time.deltaTime / pathTime;

				if (_currentPlateTimeOnPath > 1f)
				{
					_currentPlateTimeOnPath = 1f;
				}
			}

			if (_bouncePlateInT < 1f)
			{
				_bouncePlateInT += Time.deltaTime / bouncePlateInTime;

				// The switch ends when the bounce timer runs out, so bouncePlateInTime sets how
				// long the plate is in flight; if the path finishes first, its progress simply
				// stays at 1.
				if (_bouncePlateInT > 1f)
				{
					SwitchPlateEnd();
					return;
				}
			}

			if (_selectedMainPlate.lift > 0f)
			{
				// Drag lift fades out at 2 units per second.
				_selectedMainPlate.lift -= Time.deltaTime * 2f;

				if (_selectedMainPlate.lift < 0f)
				{
					_selectedMainPlate.lift = 0f;
				}
			}

			float moveAlongPath = _curves.plateSwitchCurrentPlateMoveCurve.Evaluate(_currentPlateTimeOnPath);
			float bounceIn = _curves.plateSwitchBounceIn.Evaluate(_bouncePlateInT);

			Vector3 p = plateInPath.GetPoint(moveAlongPath);
			Vector3 d = plateInPathDir.GetInterpolatedDirectionVector(moveAlongPath);
			Vector3 turntableOffset = _selectedMainPlate.turntableOffset * _currentPlateTimeOnPath;

			// Blends from the spline point to the turntable spot by the weight curve; the
			// turntable offset is scaled by path progress, so it applies fully only at the end,
			// and lift plus bounce are added on top.
			_selectedMainPlate.instanceTransform.position = Vector3.Lerp(p, spinningPlate.plateTransform.position + turntableOffset, _curves.plateSwitchSplineInToTurnTableWeightCurve.Evaluate(_currentPlateTimeOnPath)) + new Vector3(0f, _selectedMainPlate.lift + bounceIn);
			// Scale runs linearly from the size the plate had when selected to its full
			// presentation size.
			_selectedMainPlate.instanceTransform.localScale = Vector3.Lerp(_selectedMainPlate.scaleOnSelect, _selectedMainPlate.presentationScale, _currentPlateTimeOnPath);

			_selectedMainPlate.instanceTransform.rotation = Quaternion.Slerp(_selectedMainPlate.stackRotation, spinningPlate.plateTransform.rotation, _curves.plateSwitchSplineInToTurnTableRotationWeightCurve.Evaluate(moveAlongPath));
		}

		// next plate appear

		for (int i = 0; i < _visiblePlateStack.Count; i++)
		{
			PresentationPlate plate =  _visiblePlateStack[i];

			if (plate.appearPlateT < 1f)
			{
				// Example: appearNextPlateTime 0.5 plays a newly added back plate through the
				// whole appear curve, starting from zero scale, in half a second.
				plate.appearPlateT += Time.deltaTime / appearNextPlateTime;

				if (plate.appearPlateT > 1f)
				{
					plate.appearPlateT = 1f;
				}

				float scale = _curves.plateSwitchNextPlateAppearCurve.Evaluate(plate.appearPlateT);

				plate.instanceTransform.localScale = plate.stackScale * scale;
			}
		}

		// drag over plates

		if (_plateTouch != null)
		{
			// While the touch is held, the lift time and the wobble weight both rise toward 1.
			_liftPlateT += Time.deltaTime / liftTime;

			if (_liftPlateT > 1f)
			{
				_liftPlateT = 1f;
			}

			if (_liftDropWeight < 1f)
			{
				_liftDropWeight += Time.deltaTime / liftDropWeightTime;

				if (_liftDropWeight > 1f)
				{
					_liftDropWeight = 1f;
				}
			}
		}
		else
		{
			if (_nextPlateDragT > 0f)
			{
				// After release the plate slides back along the in-spline at one unit of path per
				// second.
				_nextPlateDragT -= Time.deltaTime;

				if (_nextPlateDragT < 0f)
				{
					_nextPlateDragT = 0f;
				}
			}

			if (_liftPlateT > 0f)
			{
				_liftPlateT -= Time.deltaTime / dropTime;

				if (_liftPlateT < 0f)
				{
					_liftPlateT = 0f;
				}
			}

			if (_liftDropWeight > 0f)
			{
				_liftDropWeight -= Time.deltaTime / liftDropWeightTime;

				if (_liftDropWeight < 0f)
				{
					_liftDropWeight = 0f;
				}
			}
		}

		// The lifted pose is the lift curve plus a sine wobble of amplitude 0.2 that fades with
		// the weight; the dropped pose reads the drop curve backwards from the lift time, and the
		// weight blends the two before scaling by liftAmount.
		float liftFromStack = _curves.plateSwitchLiftFromStackCurve.Evaluate(_liftPlateT) + Mathf.Sin(Time.time * 5f) * 0.2f * _liftDropWeight;
		float dropFromStack = _curves.plateSwitchDropFromStackCurve.Evaluate(1f - _liftPlateT);
		_nextPresentationPlate.lift = Mathf.Lerp(dropFromStack, liftFromStack, _liftDropWeight) * liftAmount;

		// With weight 0 the plate sits on its stand; with weight 1 it sits on the in-spline at the
		// drag progress. This runs every frame, touched or not, so the front plate is always
		// placed here.
		Vector3 dragPosition = Vector3.Lerp(_nextPresentationPlate.GetPlateStandPosition(), plateInPath.GetPoint(_nextPlateDragT), _liftDropWeight);
		Vector3 dragDirection = plateInPathDir.GetInterpolatedDirectionVector(_nextPlateDragT);

		_nextPresentationPlate.instanceTransform.position = dragPosition + new Vector3(0f, _nextPresentationPlate.lift);
		// Scale grows from stack size toward presentation size as the plate is dragged further.
		_nextPresentationPlate.instanceTransform.localScale = Vector3.Lerp(_nextPresentationPlate.stackScale, _nextPresentationPlate.presentationScale, _nextPlateDragT);

		// While held, the tilt swings up to 5 degrees about the up axis.
		Quaternion tilt = Quaternion.AngleAxis(Mathf.Sin(Time.time * 5f) * 5f * _liftDropWeight, Vector3.up);

		Quaternion dragRotation = _nextPresentationPlate.stackRotation * Quaternion.LookRotation(Vector3.forward, dragDirection) * tilt;
		Quaternion targetRotation = Quaternion.Slerp(dragRotation, spinningPlate.plateTransform.rotation, _curves.plateSwitchSplineInToTurnTableRotationWeightCurve.Evaluate(_nextPlateDragT));
		// Eased at 14 * deltaTime toward the target, so the wobble and path turns come out smooth.
		_nextPresentationPlate.instanceTransform.rotation = Quaternion.Slerp(_nextPresentationPlate.instanceTransform.rotation, targetRotation, 14f * Time.deltaTime);

		// turn on presenter to show that you may swap plates

		if (_selectedMainPlate != null && !_isSwitchingInCurrentPlate)
		{
			// Hinting lifts the resting turntable plate by 0.05 and rocks it up to 2 degrees on
			// two axes; otherwise it eases back to its offset and initial rotation.
			if (_hintPlateSwitch)
			{
				var xOffset = Mathf.Sin(Time.time * 8f) * 2f;
				var yOffset = Mathf.Sin(Time.time * 6f) * 2f;

				Quaternion xRot = Quaternion.AngleAxis(xOffset, Vector3.up);
				Quaternion yRot = Quaternion.AngleAxis(yOffset, Vector3.forward);

				_selectedMainPlate.instanceTransform.localPosition = Vector3.Lerp(_selectedMainPlate.instanceTransform.localPosition, _selectedMainPlate.turntableOffset + Vector3.up * 0.05f, 6f * Time.deltaTime);
				_selectedMainPlate.instanceTransform.localRotation = Quaternion.Slerp(_selectedMainPlate.instanceTransform.localRotation, _selectedMainPlate.initRotation * xRot * yRot, 12f * Time.deltaTime);
			}
			else
			{
				_selectedMainPlate.instanceTransform.localPosition = Vector3.Lerp(_selectedMainPlate.instanceTransform.localPosition, _selectedMainPlate.turntableOffset, 6f * Time.deltaTime);
				_selectedMainPlate.instanceTransform.localRotation = Quaternion.Slerp(_selectedMainPlate.instanceTransform.localRotation, _selectedMainPlate.initRotation, 12f * Time.deltaTime);
			}
		}

		if (_selectedMainPlate != null)
		{
			// The food parent follows the same hint, rising 0.1 above the plate's offset.
			if (_hintPlateSwitch)
			{
				spinningPlate.foodParent.localPosition = Vector3.Lerp(spinningPlate.foodParent.localPosition, _selectedMainPlate.turntableOffset + new Vector3(0f, 0.1f), 6f * Time.deltaTime);
			}
			else
			{
				spinningPlate.foodParent.localPosition = Vector3.Lerp(spinningPlate.foodParent.localPosition, _selectedMainPlate.turntableOffset, 8f * Time.deltaTime);
			}
		}
	}

	public void OnTouchStart(STTouch touch)
	{
		// Only one touch drives the stack at a time; later touches are ignored until it ends.
		if (_plateTouch != null)
		{
			return;
		}

		_plateTouch = touch;

		// The touch-down sound matches the front plate's material.
		SAEffect effect = _nextPresentationPlate.plateType == PresentationPlate.PlateType.Wood ? _audio.plateStackTouchDownWood : _audio.plateStackTouchDownPorcelain;
		AudioManager.PlayEffect(effect, touch);
	}

	public void OnTouchUpdate(STTouch touch)
	{
		if (_plateTouch == touch)
		{
			// Dragging is frozen while a switch or previous-plate removal is running.
			if (IsSwitchingPlate())
				return;
            
			Vector2 d = touch.Position - touch.PrevPosition;

			_touchViewportDelta = new Vector2(d.x / Screen.width, d.y / Screen.height);

			// Pixel totals since the touch began; y is subtracted, so the sum x + y grows when the
			// touch moves right or its y falls.
			_touchReposition.x += d.x;
			_touchReposition.y -= d.y;

			_touchViewportReposition = new Vector2(_touchReposition.x / Screen.width, _touchReposition.y / Screen.height);

			// Example: on a 1000-pixel-wide screen, 200 pixels right with no vertical move gives
			// 0.2, which the drag curve maps to path progress.
			_nextPlateDragT = _curves.plateSwitchLiftDragCurve.Evaluate(_touchViewportReposition.x + _touchViewportReposition.y);

			// The hint shows once progress passes 0.05 or one frame moves more than 5% of the
			// screen width rightward; past 0.25 progress the switch happens at once.
			if (_nextPlateDragT > 0.05f || _touchViewportDelta.x > 0.05f)
			{
				_hintPlateSwitch = true;

				if (_nextPlateDragT > 0.25f)
				{
					SwitchPlate();
					// The forced release passes false, so EndTouch neither switches a second time
					// nor scraps.
					ForceTouchRelease();
				}
			}
			else
			{
				_hintPlateSwitch = false;
			}
		}
	}

	public void OnTouchEnd(STTouch touch)
	{
		if (_plateTouch == touch)
		{
			EndTouch(touch);
		}
	}

	public bool IsSameTouch(STTouch touch)
	{
		return (touch == _plateTouch);
	}

	/// <summary>
	/// Finishes the owned touch. A drag or flick beyond 0.05 tries a switch; with no switch, a
	/// release still over the stack collider scraps the front plate, and anything else plays the
	/// drop sound. The drag totals are reset either way.
	/// </summary>
	private void EndTouch(STTouch touch, bool canSwitchOrScrapPlate = true)
	{
		bool didSwitchPlate = false;

		if (canSwitchOrScrapPlate)
		{
			if (_nextPlateDragT > 0.05f || _touchViewportDelta.x > 0.05f)
			{
				didSwitchPlate = SwitchPlate();
			}
		}

		_touchViewportDelta = Vector2.zero;
		_touchReposition = Vector2.zero;
		_touchViewportReposition = Vector2.zero;

		// A forced release skips the scrap and, with no switch recorded, always plays the drop
		// sound.
		if (canSwitchOrScrapPlate && !didSwitchPlate && IsTouchingPlateStack(touch))
		{
			ScrapPlate();
		}
		else if (!didSwitchPlate)
		{
			SAEffect effect = _nextPresentationPlate.plateType == PresentationPlate.PlateType.Porcelain ? _audio.platePorcelainStackDropPlate : _audio.plateWoodStackDropPlate;
			AudioManager.PlayEffect(effect, touch);
		}

		// Clearing the owner lets the next OnTouchStart take over.
		_plateTouch = null;
		_hintPlateSwitch = false;
	}

	public void ForceTouchRelease()
	{
		// force release if you use a tool
		if (_plateTouch != null)
		{
			EndTouch(_plateTouch, false);
		}
	}

	public bool IsTouchingPlateStack(STTouch touch)
	{
		Ray ray = touch.ToRay();
		RaycastHit hit;

		// Casts the touch ray up to 100 units against the stack's collider only.
		if (plateSwitchingCollider.Raycast(ray, out hit, 100f))
		{
			return true;
		}

		return false;
	}

	public void ScrapPlate()
	{
		if (_scrappedPlates.Count > 3)
		{
			// too many
			return;
		}

		ScrapPlateStart();
	}

	private void ScrapPlateStart()
	{
		_scrappedPlates.Add(_nextPresentationPlate);

		// Read before AppearBottomPlateStart drops index 0, after which this plate is the new
		// front.
		_nextPresentationPlate = _visiblePlateStack[1];

		AudioManager.PlayEffect(_audio.plateStackThrowAway, _nextPresentationPlate.instanceTransform.position);

		// Resets the drag so the new front plate starts on its stand.
		_nextPlateDragT = 0f;

		AppearBottomPlateStart();
	}

	private void ScrapPlateEnd(PresentationPlate scrappedPlate)
	{
		_scrappedPlates.Remove(scrappedPlate);

		// Reset so the plate is ready if AppearBottomPlateStart picks its index again.
		scrappedPlate.lift = 0f;
		scrappedPlate.scrapPlateT = 0f;

		SAEffect effect = scrappedPlate.plateType == PresentationPlate.PlateType.Porcelain ? _audio.platePorcelainStackDropPlate : _audio.plateWoodStackDropPlate;
		AudioManager.PlayEffect(effect, scrappedPlate.instanceTransform.position, 0.4f);

		scrappedPlate.instanceGameObject.SetActive(false);
	}

	public bool SwitchPlate()
	{
		// Returns false while a switch or removal is still running, so EndTouch then falls through
		// to its scrap or drop handling.
		if (IsSwitchingPlate())
		{
			return false;
		}

		_previousMainPlate = _selectedMainPlate;

		// Normally the front plate is taken; the index path runs only when there is no front
		// plate.
		if (_nextPresentationPlate != null)
		{
			_selectedMainPlate = _nextPresentationPlate;
			_selectedPresentationPlateIndex = _selectedMainPlate.index;
		}
		else
		{
			_selectedPresentationPlateIndex = GetNextIndex(_selectedPresentationPlateIndex);
			_selectedMainPlate = presentationPlates[_selectedPresentationPlateIndex];
		}

		// Same shift as in ScrapPlateStart: the second plate becomes the front once
		// AppearBottomPlateStart removes index 0.
		_nextPresentationPlate = _visiblePlateStack[1];

		SwitchPlateStart();

		return true;
	}

	private void SwitchPlateStart()
	{
		// Carries the drag progress into the path animation, then clears it so the new front plate
		// sits on its stand.
		_currentPlateTimeOnPath = _nextPlateDragT;
		_nextPlateDragT = 0f;

		_touchReposition = Vector2.zero;

		_isSwitchingInCurrentPlate = true;

		// start position along spline
		_selectedMainPlate.instanceTransform.position = plateInPath.GetPoint(0f);
		// Captures the drag-grown size as the start of Update's scale blend.
		_selectedMainPlate.scaleOnSelect = _selectedMainPlate.instanceTransform.localScale;

		_platingStation.platingTool.JumpUpAll();

		// The main food grid takes the new plate's grid settings before the stack grid positions
		// are set.
		_mainFoodGrid.CloneSettingsFromGrid(_selectedMainPlate.foodGrid, false);

		_platingStation.platingTool.SetStackGridPositions();

		SAEffect effect = _selectedMainPlate.plateType == PresentationPlate.PlateType.Porcelain ? _audio.platePorcelainImpact : _audio.plateWoodImpact;

		AudioManager.PlayEffect(_audio.plateThrowIn, 0f);
		// The throw-in sound plays now, and the material impact is queued at the plate through
		// PlayEffectDelayed.
		AudioManager.PlayEffectDelayed(effect, _selectedMainPlate.instanceTransform, -1f, -1f, 0.3f);

		// The old plate starts shrinking and the stack refills while the new plate flies in.
		RemovePreviousPlateStart();
		AppearBottomPlateStart();

		_selectedMainPlate.DoShadow();
	}

	private void SwitchPlateEnd()
	{
		// put plate in turntable
		_selectedMainPlate.instanceTransform.parent = spinningPlate.plateTransform;
		// Parenting to the turntable makes the plate follow its spin; offset, rotation and scale
		// snap to their final values.
		_selectedMainPlate.instanceTransform.localPosition = _selectedMainPlate.turntableOffset;
		_selectedMainPlate.instanceTransform.rotation = spinningPlate.plateTransform.rotation;
		_selectedMainPlate.instanceTransform.localScale = _selectedMainPlate.presentationScale;

		_selectedMainPlate.lift = 0f;

		// Timers reset so the next switch starts from zero unless a drag sets the path progress.
		_currentPlateTimeOnPath = 0f;
		_bouncePlateInT = 0f;

		_isSwitchingInCurrentPlate = false;
	}

	private void RemovePreviousPlateStart()
	{
		// There is nothing to remove on the first switch, when no plate was selected before.
		if (_previousMainPlate != null)
		{
			_previousMainPlate.RemoveShadow(5f, 2f);
			_previousPlateRemoveT = 0f;
			_isRemovingPreviousPlate = true;
		}
	}

	private float _liftDropWeight;
	private float _bouncePlateInT;

	private void RemovePreviousPlateEnd()
	{
		if (_previousMainPlate != null)
		{
			_previousMainPlate.instanceGameObject.SetActive(false);
			_previousMainPlate.instanceTransform.parent = this.transform;
			// Parked inactive at the in-spline start under this object, and cleared so
			// GetNextIndex stops skipping its index.
			_previousMainPlate.instanceTransform.position = plateInPath.GetPoint(0f);
			_previousMainPlate = null;

			_isRemovingPreviousPlate = false;
		}
	}

	private void AppearBottomPlateStart()
	{
		// Picks the plate after the current back plate, skipping the selected and previous plates.
		int nextIndex = GetNextIndex(_visiblePlateStack[_stackCount - 1].index);
		PresentationPlate plate = presentationPlates[nextIndex];

		// The front entry, which was just selected or scrapped, leaves and the new plate joins at
		// the back.
		_visiblePlateStack.RemoveAt(0);
		_visiblePlateStack.Add(plate);

		plate.appearPlateT = 0f;

		_isAppearingBottomPlate = true;

		// jump up the stack
		for (int i = 0; i < _visiblePlateStack.Count; i++)
		{
			PresentationPlate existingPlate = _visiblePlateStack[i];

			// Each remaining plate moves one stand forward and takes that stand's rotation.
			existingPlate.standPositionTransform = plateStandTransforms[i];
			existingPlate.stackRotation = existingPlate.standPositionTransform.rotation;

			// Staggered start: with 4 stands, stand 3 gets offset 0.12 and timer -0.024, so it
			// jumps 0.024 seconds after stand 0.
			float offset = ((float)i / (_stackCount - 1)) * 0.12f;
            
			existingPlate.stackJumpT = -offset * 0.2f;
		}

		plate.instanceTransform.position = plate.GetPlateStandPosition();
		// Starts at zero scale; the appear loop in Update grows it.
		plate.instanceTransform.localScale = Vector3.zero;
		plate.instanceTransform.rotation = plate.stackRotation;
		plate.instanceGameObject.SetActive(true);
	}

	private int GetNextIndex(int fromIndex)
	{
		// Example with 5 plates, selected index 2 and previous index 3: from 1 the step gives 2,
		// which is selected, so 3, which is previous, so 4.
		fromIndex = (fromIndex + 1) % presentationPlates.Length;

		if (fromIndex == _selectedPresentationPlateIndex) // make sure you never load the currently showing plate
		{
			fromIndex = (fromIndex + 1) % presentationPlates.Length;
		}

		if (_previousMainPlate != null && fromIndex == _previousMainPlate.index) // for the case that there are only 3 presentationPlates
		{
			fromIndex = (fromIndex + 1) % presentationPlates.Length;
		}

		return fromIndex;
	}

	public PresentationPlate ReleaseCurrentPresentationPlate()
	{
		if (_selectedMainPlate == null)
		{
			return null;
		}

		// The clone shares the same scene object. That object is detached, and the array slot is
		// reinitialised with a fresh inactive instance of the prefab, so the slot no longer points
		// at the handed-out plate.
		PresentationPlate newPlate = _selectedMainPlate.Clone();

		newPlate.instanceTransform.parent = null;

		this.presentationPlates[newPlate.index].Init(this.transform, newPlate.index);
		_selectedMainPlate = null;

		return newPlate;
	}

	public PresentationPlate GetPresentationPlateInstance()
	{
		if (_selectedMainPlate == null)
		{
			return null;
		}

		// Shallow copy around the same instance, which stays where it is.
		return _selectedMainPlate.Clone();
	}

	public FoodGrid GetCurrentFoodGrid()
	{
		// Expects a selected plate; check HasCurrentPlate first.
		return _selectedMainPlate.foodGrid;
	}

	public FoodGrid GetNextFoodGrid()
	{
		return _nextPresentationPlate.foodGrid;
	}

	public bool IsSwitchingPlate()
	{
		// Covers the fly-in and the old plate's shrink; scrapping and stack refills do not block a
		// switch.
		return _isSwitchingInCurrentPlate || _isRemovingPreviousPlate;
	}

	public bool HasCurrentPlate()
	{
		return (_selectedMainPlate != null);
	}
}
