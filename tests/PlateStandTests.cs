using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PlateStandTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so no scene state carries over between tests.
	/// </summary>
	private readonly Scene _scene = Scene.Build();
	private PlateSwitching Stand => _scene.plateSwitching;
	private PresentationPlate Plate(int i) => Stand.presentationPlates[i];
	/// <summary>
	/// The indices of the plates in the visible stack, in list order.
	/// </summary>
	private int[] Stack => _scene.Field<List<PresentationPlate>>("_visiblePlateStack").Select(p => p.index).ToArray();
	private List<PresentationPlate> Scrapped => _scene.Field<List<PresentationPlate>>("_scrappedPlates");

	public PlateStandTests()
	{
		// One second of frames lets the stack set-up finish before any test touches it.
		_scene.Frames(1f);
	}

	/// <summary>
	/// Positions and scales count as equal within a distance of 0.01.
	/// </summary>
	private static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"{expected} != {actual}");
	}

	[Fact]
	public void StackSetUpShowsTheFirstPlatesOnTheirStands()
	{
		for (int i = 0; i < 5; i++)
		{
			// Of the five plates, only the first three are shown, at half their presentation
			// scale.
			Assert.Equal(i < 3, Plate(i).instanceGameObject.activeSelf);
		}
		for (int i = 0; i < 3; i++)
		{
			Assert.Same(Stand.plateStandTransforms[i], Plate(i).standPositionTransform);
			Near(Plate(i).GetPlateStandPosition(), Plate(i).instanceTransform.position);
			Near(Plate(i).presentationScale * 0.5f, Plate(i).instanceTransform.localScale);
		}
		Assert.Equal(5, Tracking.nrOfPresentationPlates);
	}

	[Fact]
	public void DragPastTheHintSwitchesOnReleaseOntoTheTurntable()
	{
		// A move of (100, -60) pixels is short of switching while the touch is held, but the
		// release switches and lifts the plated food above 0.2.
		STTouch touch = _scene.TouchDown(_scene.StackPixel);
		_scene.Move(touch, 100f, -60f);
		Assert.False(Stand.IsSwitchingPlate());
		_scene.TouchUp(touch);
		Assert.True(Stand.IsSwitchingPlate());
		Assert.True(_scene.platingTool.platedFood[0].transform.localPosition.y > 0.2f);
		_scene.Frames(2f);

		PresentationPlate plate = Plate(0);
		Assert.Same(_scene.spinningPlate.plateTransform, plate.instanceTransform.parent);
		Near(plate.turntableOffset, plate.instanceTransform.localPosition);
		Near(plate.presentationScale, plate.instanceTransform.localScale);
		Assert.Equal(new[] { 1, 2, 3 }, Stack);
		Assert.True(Plate(3).instanceGameObject.activeSelf);
		Assert.Equal((plate.foodGrid.columns, plate.foodGrid.spacing), (_scene.mainFoodGrid.columns, _scene.mainFoodGrid.spacing));
		for (int i = 0; i < 3; i++)
		{
			Near(_scene.mainFoodGrid.GetCellPosition(i), _scene.platingTool.platedFood[i].transform.position);
		}
		Assert.NotNull(plate.shadow);
		Near(plate.instanceTransform.position, plate.shadow.gameObject.transform.position - new Vector3(0f, 0f, 0.1f));
	}

	[Fact]
	public void DragPastTheSwitchThresholdSwitchesWhileHeldAndIgnoresMoreDrag()
	{
		STTouch touch = _scene.TouchDown(_scene.StackPixel);
		// Six moves of (40, -30), 240 by -180 pixels in all, cross the switch threshold while the
		// touch is held. After that, the stand no longer treats this touch as its own.
		for (int i = 0; i < 6; i++)
		{
			_scene.Move(touch, 40f, -30f);
		}
		Assert.True(Stand.IsSwitchingPlate());
		Assert.False(Stand.IsSameTouch(touch));

		STTouch second = _scene.TouchDown(_scene.StackPixel);
		_scene.Move(second, 100f, -60f);
		// A drag made during the switch leaves the next-plate drag amount at zero.
		Assert.Equal(0f, _scene.Field<float>("_nextPlateDragT"));
		_scene.Frames(1f);
		Assert.True(Stand.HasCurrentPlate());
	}

	[Fact]
	public void ASecondSwitchRemovesThePreviousPlateAndRefillsPastIt()
	{
		// The first switch leaves {1, 2, 3}, and the tap throws plate 1 out, leaving {2, 3, 4}.
		// The second switch takes plate 2 and the refill comes back round to plate 1.
		_scene.Drag(400f, -300f);
		_scene.Frames(2f);
		GameObject shadow = Plate(0).shadow.gameObject;
		_scene.Tap(_scene.StackPixel);
		_scene.Frames(1f);
		_scene.Drag(400f, -300f);
		_scene.Frames(0.25f);
		Assert.True(Plate(0).instanceTransform.localScale.x < Plate(0).presentationScale.x * 0.9f);
		_scene.Frames(2f);

		Assert.False(Plate(0).instanceGameObject.activeSelf);
		Assert.Null(Plate(0).shadow);
		// The overloaded == makes the destroyed shadow equal to null.
		Assert.True(shadow == null);
		Assert.Same(_scene.spinningPlate.plateTransform, Plate(2).instanceTransform.parent);
		Assert.Equal(new[] { 3, 4, 1 }, Stack);
	}

	[Fact]
	public void TapThrowsTheTopPlateAway()
	{
		_scene.Tap(_scene.StackPixel);
		// Plate 0 is in the scrapped list right away, and it is out of the list once its throw
		// ends.
		Assert.Equal(new[] { Plate(0) }, Scrapped);
		Assert.Same(Plate(1).foodGrid, Stand.GetNextFoodGrid());
		_scene.Frames(0.3f);
		Assert.True(Plate(0).instanceTransform.position.x < -5.5f);
		_scene.Frames(1f);

		Assert.False(Plate(0).instanceGameObject.activeSelf);
		Assert.Empty(Scrapped);
		Assert.Equal(new[] { 1, 2, 3 }, Stack);
	}

	[Fact]
	public void ATouchEndingOffTheStackScrapsNothing()
	{
		STTouch touch = _scene.TouchDown(_scene.StackPixel);
		// Moving 300 pixels up ends the touch off the stack, so the plate goes back to its stand.
		_scene.Move(touch, 0f, 300f);
		_scene.TouchUp(touch);
		_scene.Frames(1f);

		Assert.Empty(Scrapped);
		Assert.False(Stand.HasCurrentPlate());
		Assert.Equal(new[] { 0, 1, 2 }, Stack);
		Near(Plate(0).GetPlateStandPosition(), Plate(0).instanceTransform.position);
	}

	[Fact]
	public void ForceTouchReleaseNeitherSwitchesNorScraps()
	{
		_scene.Tool();
		_scene.Frames(1f);

		Assert.False(Stand.HasCurrentPlate());
		Assert.Empty(Scrapped);
		Assert.Equal(new[] { 0, 1, 2 }, Stack);
	}

	[Fact]
	public void ReleaseHandsBackTheTurntablePlate()
	{
		// Both calls give null before any plate has been switched in.
		Assert.Null(Stand.ReleaseCurrentPresentationPlate());
		Assert.Null(Stand.GetPresentationPlateInstance());
		_scene.Drag(400f, -300f);
		_scene.Frames(2f);
		GameObject instance = Plate(0).instanceGameObject;

		PresentationPlate released = Stand.ReleaseCurrentPresentationPlate();

		Assert.Same(instance, released.instanceGameObject);
		// The released plate keeps its old instance, now with no parent, and plate 0 gets a new,
		// inactive instance.
		Assert.Null(released.instanceTransform.parent);
		Assert.NotSame(instance, Plate(0).instanceGameObject);
		Assert.False(Plate(0).instanceGameObject.activeSelf);
		Assert.False(Stand.HasCurrentPlate());
	}

	[Fact]
	public void PlacementColliderStaysOnUntilTheFoodHasSettled()
	{
		PlatingFood food = _scene.platingTool.platedFood[0];
		PrePlacementCollider placement = _scene.prePlacementCollider;
		Vector3 spot = _scene.mainFoodGrid.GetCellPosition(3);
		food.lerpSpeed = 1f;
		food.SetEndPosition(spot);
		placement.SetPlacementCollider(food, spot);
		// With lerpSpeed 1, the food is still moving after 2.5 seconds, so the collider is still
		// on.
		_scene.Frames(2.5f);

		Assert.True(placement.gameObject.activeSelf && food.IsLerpingGraphics());
		Assert.Same(food.meshCollider.sharedMesh, placement.placementCollider.sharedMesh);
		Near(food.GetEndScale(), placement.transform.localScale);
		Near(food.GetEndRotation() * Vector3.forward, placement.transform.rotation * Vector3.forward);
		while (food.IsLerpingGraphics())
		{
			_scene.Frames(Scene.FrameTime);
		}
		// One frame after the lerp ends, the collider turns off.
		_scene.Frames(Scene.FrameTime);
		Assert.False(placement.gameObject.activeSelf);

		// With the food already settled, the collider stays on for between 1.9 and 2.1 seconds.
		placement.SetPlacementCollider(food, spot);
		_scene.Frames(1.9f);
		Assert.True(placement.gameObject.activeSelf);
		_scene.Frames(0.2f);
		Assert.False(placement.gameObject.activeSelf);

		placement.SetPlacementCollider(food, spot);
		// Destroying the food turns the collider off within two frames.
		UnityEngine.Object.Destroy(food.gameObject);
		_scene.Frames(2f * Scene.FrameTime);
		Assert.False(placement.gameObject.activeSelf);
	}

	[Fact]
	public void ASecondTouchIsIgnoredWhileOneIsHeld()
	{
		STTouch first = _scene.TouchDown(_scene.StackPixel);
		STTouch second = _scene.TouchDown(_scene.StackPixel);
		_scene.TouchUp(second);

		Assert.True(Stand.IsSameTouch(first));
		Assert.Empty(Scrapped);
	}

	[Fact]
	public void SwitchPlateRefusesWhileASwitchIsUnderWay()
	{
		Assert.True(Stand.SwitchPlate());
		Assert.False(Stand.SwitchPlate());
	}

	[Fact]
	public void NoMoreThanFourPlatesRunOutAtOnce()
	{
		// Of five quick taps, only four plates are in the scrapped list at once.
		for (int i = 0; i < 5; i++)
		{
			_scene.Tap(_scene.StackPixel);
		}

		Assert.Equal(4, Scrapped.Count);
	}

	[Fact]
	public void SoundsFollowThePlateType()
	{
		StringWriter log = new StringWriter();
		// Each played sound is logged as a line whose second word is the clip name, and stdout is
		// restored afterwards. The final null comes from the empty text after the last newline.
		Console.SetOut(log);
		_scene.Tap(_scene.StackPixel);
		_scene.Frames(1f);
		_scene.Drag(400f, -300f);
		_scene.Frames(1f);
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });

		string[] sounds = log.ToString().Split('\n').Select(l => l.Split(' ').ElementAtOrDefault(1)).ToArray();
		// The tap throws away a wood plate, and the drag then switches in a porcelain one.
		Assert.Equal(new[] { "plateStackTouchDownWood", "plateStackThrowAway", "plateWoodStackDropPlate", "plateStackTouchDownPorcelain", "plateThrowIn", "platePorcelainImpact", "plateWoodStackDropPlate", null }, sounds);
	}
}
