// Plays the engine's part: builds the objects a Unity scene would hold, runs frames at 60 per second and sends touches
// to the plate stand as the game's touch input would.
using System.Reflection;
using PlaygroundSplines;
using UnityEngine;

/// <summary>
/// Holds the built objects the gestures act on. Every touch helper runs one frame after handing its
/// touch to the plate stand, so a gesture's effects start within that frame.
/// </summary>
public class Scene
{
	/// <summary>
	/// Frames steps by this, so Frames(0.5f) runs about 30 frames and Frames(2f) about 120, with
	/// the float sum deciding the last one.
	/// </summary>
	public const float FrameTime = 1f / 60f;

	/// <summary>
	/// Set by Build; the gesture helpers and Describe reach the stand and the grid through these
	/// fields.
	/// </summary>
	public PlateSwitching plateSwitching;
	public PlatingTool platingTool;
	public FoodGrid mainFoodGrid;
	public SpinningPlate spinningPlate;
	public PrePlacementCollider prePlacementCollider;

	// A new scene, before its first frame.
	public static Scene Build()
	{
		// Clears the engine's object list and clock first, so Camera.main and the frames that
		// follow see only this scene's objects.
		EngineLoop.Reset();
		Scene scene = new Scene();
		// The camera sits 10 units back on z with no rotation, which is exactly what ScreenPoint
		// assumes.
		new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0f, 0f, -10f);
		Material placeholder = new Material { name = "blank placeholder" };
		Mesh plateMesh = Placeholder("plate", new Vector3(2f, 0.1f, 2f));

		GameObject turntable = new GameObject("Turntable");
		turntable.transform.position = new Vector3(2f, -1.5f, 0f);
		scene.spinningPlate = turntable.AddComponent<SpinningPlate>();
		// With the turntable at (2, -1.5), the plate sits at world (2, -1.2), the end point of the
		// in path below.
		scene.spinningPlate.plateTransform = Child("TurntablePlate", turntable.transform, new Vector3(0f, 0.3f));
		scene.spinningPlate.foodParent = Child("Food", scene.spinningPlate.plateTransform, Vector3.zero);
		// The main grid hangs under the turntable plate's food parent, so the grid and the food on
		// it move with that plate.
		scene.mainFoodGrid = Child("MainFoodGrid", scene.spinningPlate.foodParent, Vector3.zero).gameObject.AddComponent<FoodGrid>();

		scene.platingTool = new GameObject("PlatingTool").AddComponent<PlatingTool>();
		scene.platingTool.foodGrid = scene.mainFoodGrid;
		for (int i = 0; i < 3; i++)
		{
			Transform food = Child("Food" + i, scene.mainFoodGrid.transform, Vector3.zero);
			// The position is set before PlatingFood is added, so its Awake records this cell as
			// the food's end pose. With the default 3 columns and 0.25 spacing, the three pieces
			// lie at grid-local x -0.25, 0 and 0.25.
			food.position = scene.mainFoodGrid.GetCellPosition(i);
			PlatingFood platingFood = food.gameObject.AddComponent<PlatingFood>();
			platingFood.meshCollider = food.gameObject.AddComponent<MeshCollider>();
			platingFood.meshCollider.sharedMesh = Placeholder("food", new Vector3(0.2f, 0.1f, 0.2f));
			scene.platingTool.platedFood.Add(platingFood);
		}

		// Registered below in the station manager, which finds it by its PlatePresentation type.
		PlatingStation station = new GameObject("PlatingStation").AddComponent<PlatingStation>();
		station.stationType = StationType.PlatePresentation;
		station.mainFoodGrid = scene.mainFoodGrid;
		station.platingTool = scene.platingTool;

		GameObject game = new GameObject("Game");
		game.AddComponent<Game>().animationCurveHub = game.AddComponent<AnimationCurveHub>();
		game.GetComponent<Game>().stationManager = game.AddComponent<StationManager>();
		game.GetComponent<StationManager>().stations = new Station[] { station };
		// The shadow manager's material, which Shadow.SetMaterial copies for each shadow.
		new GameObject("ShadowManager").AddComponent<ShadowManager>().shadowColorOnlyMaterial = new Material { name = "shadowColorOnly (blank placeholder)" };

		GameObject stand = new GameObject("PlateStand");
		PlateSwitching plates = scene.plateSwitching = stand.AddComponent<PlateSwitching>();
		plates.spinningPlate = scene.spinningPlate;
		plates.plateStandTransforms = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			// Three stand points 0.4 apart from the top, at local y 1, 0.6 and 0.2 with x -5. The
			// stand object is at the origin, so these are also world positions.
			plates.plateStandTransforms[i] = Child("Stand" + i, stand.transform, new Vector3(-5f, 1f - 0.4f * i));
		}

		// Centred on the middle stand point and 1.6 high, it spans y -0.2 to 1.4 and x -6.25 to
		// -3.75, covering all three points.
		BoxCollider stackCollider = Child("StackCollider", stand.transform, new Vector3(-5f, 0.6f)).gameObject.AddComponent<BoxCollider>();
		stackCollider.size = new Vector3(2.5f, 1.6f, 2.5f);
		plates.plateSwitchingCollider = stackCollider;

		// Four points make one cubic segment. The in path leaves the top stand point (-5, 1) and
		// ends on the turntable plate at (2, -1.2); its three direction vectors fall at t 0, 0.5
		// and 1.
		plates.plateInPath = Path("PlateInPath", stand.transform, new[] { new Vector3(-5f, 1f), new Vector3(-4f, 2.5f), new Vector3(0f, 1.5f), new Vector3(2f, -1.2f) });
		plates.plateInPathDir = plates.plateInPath.gameObject.AddComponent<SplineExtensionDirectionVector>();
		plates.plateInPathDir.directionVectors = new[] { Vector3.up, new Vector3(0.3f, 1f), Vector3.up };
		// The out path starts at the same top point and ends off to the left at (-10, -1).
		plates.plateOutPath = Path("PlateOutPath", stand.transform, new[] { new Vector3(-5f, 1f), new Vector3(-6f, 2.5f), new Vector3(-8f, 2f), new Vector3(-10f, -1f) });
		plates.plateOutPathDir = plates.plateOutPath.gameObject.AddComponent<SplineExtensionDirectionVector>();
		plates.plateOutPathDir.directionVectors = new[] { Vector3.up, new Vector3(-0.5f, 1f), new Vector3(-1f, 0.2f) };

		plates.presentationPlates = new PresentationPlate[5];
		for (int i = 0; i < 5; i++)
		{
			// A plate prefab: its food grid with settings and offsets of its own, and a child with a placeholder mesh.
			GameObject prefab = new GameObject("Plate" + i);
			FoodGrid grid = prefab.AddComponent<FoodGrid>();
			// Columns run 2, 3, 4, 2, 3 and spacing 0.20 to 0.40 across the five plates, so plate
			// 4 has 3 columns 0.40 apart; even indices are wood, odd ones porcelain.
			grid.columns = 2 + i % 3;
			grid.spacing = 0.2f + 0.05f * i;
			grid.turntableOffset = new Vector3(0.05f * i, 0.05f);
			grid.conveyorBeltOffset = new Vector3(0f, 0.1f);
			GameObject mesh = Child("Mesh", prefab.transform, Vector3.zero).gameObject;
			mesh.AddComponent<MeshFilter>().sharedMesh = plateMesh;
			mesh.AddComponent<MeshRenderer>().sharedMaterial = placeholder;
			plates.presentationPlates[i] = new PresentationPlate { prefab = prefab, plateStandOffset = new Vector3(0f, 0.05f), plateType = i % 2 == 0 ? PresentationPlate.PlateType.Wood : PresentationPlate.PlateType.Porcelain };
		}

		GameObject placement = new GameObject("PrePlacementCollider");
		scene.prePlacementCollider = placement.AddComponent<PrePlacementCollider>();
		scene.prePlacementCollider.placementCollider = placement.AddComponent<MeshCollider>();
		return scene;
	}

	private static Transform Child(string name, Transform parent, Vector3 localPosition)
	{
		Transform child = new GameObject(name).transform;
		// The parent is set first, so the local position that follows is taken in the parent's
		// space.
		child.parent = parent;
		child.localPosition = localPosition;
		return child;
	}

	private static Mesh Placeholder(string name, Vector3 size)
	{
		// A mesh with bounds only, resting on its base: the centre is half the height up, so a
		// plate of size (2, 0.1, 2) spans y 0 to 0.1.
		return new Mesh { name = name + " (blank placeholder)", bounds = new Bounds(new Vector3(0f, size.y * 0.5f), size) };
	}

	private static PlaygroundSpline Path(string name, Transform parent, Vector3[] anchors)
	{
		PlaygroundSpline spline = Child(name, parent, Vector3.zero).gameObject.AddComponent<PlaygroundSpline>();
		// The anchors are in the spline's local space; with the stand at the origin they read as
		// world points.
		spline.controlPoints = anchors;
		return spline;
	}

	public void Frames(float seconds)
	{
		// Frames(FrameTime) runs exactly one step, since t equals FrameTime after it and ends the
		// loop.
		for (float t = 0f; t < seconds; t += FrameTime)
		{
			EngineLoop.Step(FrameTime);
		}
	}

	// The pixel where the camera, looking along z, sees a world point.
	public Vector2 ScreenPoint(Vector3 world)
	{
		Vector3 local = world - Camera.main.transform.position;
		float tan = MathF.Tan(Camera.main.fieldOfView * MathF.PI / 360f);
		// Inverts Camera.ScreenPointToRay for an unrotated camera. For the top stand point (-5, 1,
		// 0) the offset is (-5, 1, 10) and tan 30° ≈ 0.577, giving x = (-0.866 × 720/1280 + 1) ×
		// 640 ≈ 328 and y = (0.173 + 1) × 360 ≈ 422.
		return new Vector2((local.x / local.z / tan * Screen.height / Screen.width + 1f) * 0.5f * Screen.width, (local.y / local.z / tan + 1f) * 0.5f * Screen.height);
	}

	public Vector2 StackPixel => ScreenPoint(plateSwitching.plateStandTransforms[0].position);

	public STTouch TouchDown(Vector2 pixel)
	{
		// One STTouch serves the whole gesture; Move changes it in place, so the stand sees the
		// same object from start to end.
		STTouch touch = new STTouch { Position = pixel, PrevPosition = pixel };
		plateSwitching.OnTouchStart(touch);
		Frames(FrameTime);
		return touch;
	}

	public void Move(STTouch touch, float dx, float dy)
	{
		// PrevPosition is taken before Position moves, so each update carries a step of exactly
		// (dx, dy).
		touch.PrevPosition = touch.Position;
		touch.Position += new Vector2(dx, dy);
		plateSwitching.OnTouchUpdate(touch);
		Frames(FrameTime);
	}

	public void TouchUp(STTouch touch)
	{
		plateSwitching.OnTouchEnd(touch);
		Frames(FrameTime);
	}

	public void Drag(float dx, float dy)
	{
		STTouch touch = TouchDown(StackPixel);
		for (int i = 0; i < 10; i++)
		{
			// Ten equal steps, one frame after each: drag:400,-300 moves the finger 40 right and
			// 30 down per frame.
			Move(touch, dx / 10f, dy / 10f);
		}
		TouchUp(touch);
	}

	public void Tap(Vector2 pixel)
	{
		TouchUp(TouchDown(pixel));
	}

	// A touch that drags the top plate past the hint and is let go as a tool is picked up.
	public void Tool()
	{
		STTouch touch = TouchDown(StackPixel);
		Move(touch, 100f, -60f);
		// The forced release comes before OnTouchEnd, with no frame between them.
		plateSwitching.ForceTouchRelease();
		TouchUp(touch);
	}

	// Lays a food item toward the next free cell of the main grid, with the placement collider there; says whether
	// the collider is on while the food moves and once the food has settled for two seconds.
	public string Place()
	{
		PlatingFood food = platingTool.platedFood[0];
		// The cell after the last plated piece. With 3 pieces, 3 columns and 0.25 spacing, index 3
		// is column 0 of row 1, at grid-local (-0.25, 0, 0.25), so the first piece moves 0.25
		// along the grid's z; other grid settings give another cell.
		Vector3 spot = mainFoodGrid.GetCellPosition(platingTool.platedFood.Count);
		food.SetEndPosition(spot);
		prePlacementCollider.SetPlacementCollider(food, spot);
		// About six frames pass before the collider is checked, while the food is still on its
		// way.
		Frames(0.1f);
		bool onWhileMoving = prePlacementCollider.gameObject.activeSelf;
		// Each frame the food closes a sixth of its gap (the default lerpSpeed of 10 × 1/60), so a
		// 0.25 gap drops under 0.001 in about 31 frames, and the food then snaps to its end.
		while (food.IsLerpingGraphics())
		{
			Frames(FrameTime);
		}
		Frames(2f);
		return $"collider on while the food moves: {onWhileMoving}, after it settled for 2 s: {prePlacementCollider.gameObject.activeSelf}";
	}

	public T Field<T>(string name)
	{
		// Reads a private instance field of PlateSwitching by name. A name it does not declare
		// gives no FieldInfo, and GetValue then throws NullReferenceException.
		return (T)typeof(PlateSwitching).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(plateSwitching);
	}

	public static string Describe(PresentationPlate plate)
	{
		// Gives "-" for no plate, otherwise the index and type, such as "2 Wood".
		return plate == null ? "-" : $"{plate.index} {plate.plateType}";
	}

	public string Moving()
	{
		// Program calls this before the settling frames, so it shows what the gesture set moving
		// at that moment.
		return $"scrapping [{string.Join(", ", Field<List<PresentationPlate>>("_scrappedPlates").Select(Describe))}], removing {Describe(Field<PresentationPlate>("_previousMainPlate"))}";
	}

	public string Describe()
	{
		PresentationPlate current = plateSwitching.GetPresentationPlateInstance();
		// The plate on the turntable with its world position and its parent's name, or "-" when
		// there is none.
		string turntable = current == null ? "-" : $"{Describe(current)} at {current.instanceTransform.position} under {current.instanceTransform.parent?.name}";
		IEnumerable<PresentationPlate> plates = plateSwitching.presentationPlates;
		return $"stack [{string.Join(", ", Field<List<PresentationPlate>>("_visiblePlateStack").Select(Describe))}]"
			+ $" | turntable {turntable}"
			+ $" | hidden [{string.Join(", ", plates.Where(p => !p.instanceGameObject.activeSelf).Select(p => p.index))}]"
			+ $" | shadows [{string.Join(", ", plates.Where(p => p.shadow != null).Select(p => $"{p.index} at {p.shadow.gameObject.transform.position}"))}]"
			+ $" | main grid {mainFoodGrid.columns} columns {mainFoodGrid.spacing:F2} apart"
			+ $" | food {string.Join(" ", platingTool.platedFood.Select(f => f.transform.position))}";
	}
}
