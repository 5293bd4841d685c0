/*
 * Groups the restaurant's sound effects. Presentation holds eight, each made at construction with
 * a clip named after its field, and has wood and porcelain versions side by side for the stack
 * touch-down, drop and impact sounds.
 */
using System;

public class AudioHubRestaurant
{
	public Presentation presentation = new Presentation();

	[Serializable]
	public class Presentation
	{
		public SAEffect plateStackTouchDownWood = new SAEffect("plateStackTouchDownWood");
		public SAEffect plateStackTouchDownPorcelain = new SAEffect("plateStackTouchDownPorcelain");
		public SAEffect plateWoodStackDropPlate = new SAEffect("plateWoodStackDropPlate");
		public SAEffect platePorcelainStackDropPlate = new SAEffect("platePorcelainStackDropPlate");
		public SAEffect plateStackThrowAway = new SAEffect("plateStackThrowAway");
		public SAEffect plateThrowIn = new SAEffect("plateThrowIn");
		public SAEffect plateWoodImpact = new SAEffect("plateWoodImpact");
		public SAEffect platePorcelainImpact = new SAEffect("platePorcelainImpact");
	}
}
