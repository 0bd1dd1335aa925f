using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[Collection("scene")]
public class SceneTests
{
	static bool Near(Vector3 _a, Vector3 _b) { return _a == _b; }

	// The start emission holds, fades out linearly and ends; then a tilt faster than minShakeDiff per second, or Space, snows within the emission bounds, with one event per start.
	[Fact]
	public void SnowglobeFadesItsStartEmissionThenSnowsOnShake()
	{
		Snowglobe globe = GameObject.Find("Snowglobe").GetComponent<Snowglobe>();
		ParticleSystem snow = globe.GetComponent<ParticleSystem>();
		float end = globe.startEmissionDuration + globe.startEmissionFade;
		foreach (float t in new[] { 4f, 10f, 14f })
		{
			SceneFixture.RunUntil(t);
			Assert.Equal(globe.startEmissionRateStart * Mathf.Min(1, (end - Time.time) / globe.startEmissionFade), snow.emissionRate, 2);
		}
		SceneFixture.RunUntil(end + 0.1f);
		Assert.False(snow.enableEmission);
		StringWriter output = SceneFixture.Capture();
		Input.SetAcceleration(new Vector3(0.01f, 0, 0));   // 0.3 a second
		Engine.Frame();
		Assert.False(snow.enableEmission);
		for (int i = 0; i < 10; i++)
		{
			Input.SetAcceleration(new Vector3(i % 2 == 0 ? 0.5f : -0.5f, 0, 0));
			Engine.Frame();
		}
		Assert.True(snow.enableEmission);
		Assert.Equal(globe.maxEmissionRate, snow.emissionRate);
		SceneFixture.RunUntil(Time.time + 4);
		Assert.False(snow.enableEmission);
		Input.SetKey(KeyCode.Space, true);
		Engine.Frame();
		Input.SetKey(KeyCode.Space, false);
		Assert.Equal(globe.minEmissionRate, snow.emissionRate);
		Assert.Equal(2, Regex.Matches(output.ToString(), @"\[event\] SnowGlobe").Count);
	}

	// A head at (3, -2) moves the camera to that offset in its rig and the look-at point a tenth of it the other way; the camera looks at that point, which GetLookatPosition gives.
	[Fact]
	public void HeadMovesTheCameraOffsetAndItsLookatPoint()
	{
		Camera cam = Camera.main;
		HeadTracker tracker = cam.GetComponent<HeadTracker>();
		HeadTrackingReceiver.Feed(3, -2);
		Engine.Frame();
		Assert.Equal(new Vector3(3 * tracker.scalingStd.x, -2 * tracker.scalingStd.y, 0), cam.transform.localPosition, Near);
		Assert.Equal(new Vector3(-0.3f, 0.2f, 10), tracker.lookat.transform.localPosition, Near);
		Assert.Equal(tracker.lookat.transform.position, HeadTracker.GetLookatPosition());
		Vector3 pixel = cam.WorldToScreenPoint(HeadTracker.GetLookatPosition());
		Assert.Equal(512, pixel.x, 2);
		Assert.Equal(384, pixel.y, 2);
		HeadTrackingReceiver.Feed(0, 0);   // back to the rig's centre for the other tests
		Engine.Frame();
	}

	// The zones register and are hidden; drop points fall inside the zones (the pond is turned 30 degrees), picked by area 100 : 25; a named zone gives a point in it; an unknown id is reported.
	[Fact]
	public void DropPositionsFallInsideTheZonesByArea()
	{
		Assert.Null(GameObject.Find("DropZoneA"));
		Vector3 meadow = new Vector3(-5, 0, -12), pond = new Vector3(6, 0, -12);
		int inMeadow = 0;
		for (int i = 0; i < 1000; i++)
		{
			Vector3 p = DropZoneManager.GetDropPosition();
			if (Inside(p, meadow, 10, 0)) inMeadow++;
			else Assert.True(Inside(p, pond, 5, 30), p.x + " " + p.z);
		}
		Assert.InRange(inMeadow, 740, 860);
		Assert.True(Inside(DropZoneManager.GetDropPosition("pond"), pond, 5, 30));
		StringWriter output = SceneFixture.Capture();
		Assert.Equal(Vector3.zero, DropZoneManager.GetDropPosition("lake"));
		Assert.Contains("[error] GetDropPosition: DropZone \"lake\" not found!", output.ToString());

		// A newly loaded scene brings its own manager, which gives way to the kept one, and its own zone:
		// drops land in that zone only.
		new GameObject("DropZoneManager 2").AddComponent<DropZoneManager>();
		GameObject field = new GameObject("DropZoneC");
		field.transform.position = new Vector3(0, 0, 30);
		field.AddComponent<DropZone>().id = "field";
		Engine.Frame();
		Assert.Null(GameObject.Find("DropZoneManager 2"));
		for (int i = 0; i < 20; i++)
			Assert.True(Inside(DropZoneManager.GetDropPosition(), field.transform.position, 10, 0));
	}

	static bool Inside(Vector3 _p, Vector3 _centre, float _size, float _angle)
	{
		Vector3 local = Quaternion.Inverse(Quaternion.Euler(0, _angle, 0)) * (_p - _centre);
		return Mathf.Abs(local.x) <= _size / 2 && Mathf.Abs(local.z) <= _size / 2 && local.y == 0;
	}

	// Animals: a prefab without a drag particle system is created; its Awake hands OnItemDrag no item.
	[Fact]
	public void AnimalWithoutDragParticlesIsCreated()
	{
		Animal prefab = AnimalData.GetVariations(AnimalType.squirrel)[0].GetComponent<Animal>();
		ParticleSystem particles = prefab.particleOnItemDrag;
		prefab.particleOnItemDrag = null;
		try
		{
			Animal animal = Object.Instantiate(prefab.gameObject).GetComponent<Animal>();
			Assert.False(animal.itemBox.enabled);
			animal.gameObject.SetActive(false);
			Object.Destroy(animal.gameObject);
		}
		finally
		{
			prefab.particleOnItemDrag = particles;
		}
	}

	// Show opens the browser link.
	[Fact]
	public void FacebookShowOpensTheBrowserLink()
	{
		StringWriter output = SceneFixture.Capture();
		Facebook.Show();
		Assert.Contains("[url] https://www.facebook.com/animalpark\n", output.ToString());
	}
}
