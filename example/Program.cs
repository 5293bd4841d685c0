// Starts the plate stand: builds the scene, runs it and sends the gestures given as arguments, each followed by one
// line of what came of it. With no gesture it runs each once.
using UnityEngine;

string[] gestures = args.Length > 0 ? args : new[] { "drag:400,-300", "drag:100,-60", "tap", "tap:5,5", "tool", "release", "place" };
Scene scene = Scene.Build();
scene.Frames(0.5f);
Console.WriteLine($"start: {scene.Describe()}");

foreach (string gesture in gestures)
{
	string[] parts = gesture.Split(':');
	string detail = "";
	float[] xy = parts.Length > 1 ? parts[1].Split(',').Select(float.Parse).ToArray() : null;

	switch (parts[0])
	{
		case "drag":
			scene.Drag(xy[0], xy[1]);
			break;
		case "tap":
			scene.Tap(xy == null ? scene.StackPixel : new Vector2(xy[0], xy[1]));
			break;
		case "tool":
			scene.Tool();
			break;
		case "release":
			PresentationPlate plate = scene.plateSwitching.ReleaseCurrentPresentationPlate();
			PresentationPlate slot = plate == null ? null : scene.plateSwitching.presentationPlates[plate.index];
			detail = plate == null ? " got nothing back |" : $" got plate {Scene.Describe(plate)}, {plate.instanceGameObject.name} under {plate.instanceTransform.parent?.name ?? "nothing"};"
				+ $" the slot holds a new instance: {slot.instanceGameObject != plate.instanceGameObject}, hidden: {!slot.instanceGameObject.activeSelf}; a plate on the turntable: {scene.plateSwitching.HasCurrentPlate()} |";
			break;
		case "place":
			Console.WriteLine($"place: {scene.Place()}");
			continue;
		default:
			Console.WriteLine($"unknown gesture {gesture}: use drag:DX,DY, tap, tap:X,Y, tool, release or place");
			continue;
	}

	string moving = scene.Moving();
	scene.Frames(2f);
	Console.WriteLine($"{gesture}:{detail} moving right after: {moving} | settled: {scene.Describe()}");
}
