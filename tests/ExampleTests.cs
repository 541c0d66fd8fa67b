// The examples that ship with the scripts, each put on an object the way its comments say, and the
// library calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GAF.Demo;
using GAFInternal.Assets;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ExampleTests : IDisposable
{
	readonly StringWriter log = new StringWriter();

	/// <summary>
	/// Every test starts from a fresh engine and gathers log lines in memory, so assertions can
	/// search what the scripts printed.
	/// </summary>
	public ExampleTests()
	{
		Engine.Reset();
		Engine.Log = line => log.WriteLine(line);
	}

	/// <summary>
	/// Resetting afterwards keeps engine state from this test out of the next one.
	/// </summary>
	public void Dispose() { Engine.Reset(); }

	static void Run(float seconds) { Engine.Run(seconds); }

	/// <summary>
	/// The object stays switched off while setUp fills the component's fields and is switched on
	/// only afterwards, so whatever activation triggers already sees those references.
	/// </summary>
	static T Make<T>(string name, Action<T> setUp = null) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		T component = go.AddComponent<T>();
		setUp?.Invoke(component);
		go.SetActive(true);
		return component;
	}

	static Transform Cube() { return new GameObject("cube").transform; }

	/// <summary>
	/// Positions count as equal within 0.2 units of each other, which absorbs frame-step timing.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.2f, expected + " != " + actual); }

	[Fact]
	public void DOTweenBasicsAndSequencesMoveTheirTargets()
	{
		Transform a = Cube(), b = Cube(), target = Cube();
		Make<Basics>("basics", c => { c.cubeA = a; c.cubeB = b; });
		Make<Sequences>("sequences", c => c.target = target);
		// Run times add up, so the checks below fall at 1.05, 2.05 and 8.05 seconds of virtual
		// time.
		Run(1.05f);
		Near(new Vector3(-2f, 2f, 0f), a.position);
		Near(new Vector3(-2f, 2f, 0f), b.position);
		Near(new Vector3(2f, 2f, 0f), target.position);
		Assert.InRange(target.localEulerAngles.y, 130f, 140f);
		Run(1f);
		Near(Vector3.zero, a.position);
		Near(new Vector3(4f, 2f, 0f), target.position);
		Assert.InRange(target.localScale.y, 0.15f, 0.3f);
		Run(6f);
		Near(Vector3.zero, target.position);
		Assert.InRange(target.localScale.y, 0.95f, 1f);
	}

	[Fact]
	public void Tk2dDemosSpinAndReloadTheScene()
	{
		var spinner = Make<tk2dDemoButtonController>("spinner");
		spinner.SendMessage("SpinLeft");
		Run(1f);
		float angle = spinner.transform.localEulerAngles.y;
		Assert.Equal(4f, angle, 0);
		spinner.SendMessage("StopSpinning");
		Run(1f);
		Assert.Equal(angle, spinner.transform.localEulerAngles.y, 2);
		spinner.SendMessage("SpinRight");
		Run(2f);
		// One second spinning left gave 4 degrees, and two seconds spinning right take 8 off,
		// reaching -4, which localEulerAngles reports as 356 because negative angles are shifted
		// into 0 to 360.
		Assert.Equal(356f, spinner.transform.localEulerAngles.y, 0);

		int loads = 0;
		// The scene builder counts its runs: one for LoadScene and one for the Reload message,
		// hence the 2 expected below.
		Engine.RegisterScene("Demo", () => { loads++; new GameObject("reload").AddComponent<tk2dDemoReloadController>(); });
		SceneManager.LoadScene("Demo");
		Run(0.1f);
		GameObject.Find("reload").SendMessage("Reload");
		Run(0.1f);
		Assert.Equal(2, loads);
		Assert.Equal("Demo", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void PoolExamplesLogSpawnsRunCreatedDelegatesAndReuseNames()
	{
		Make<OnCreatedDelegateExample>("created");
		GameObject prefab = Engine.Prefab("Shape", root => root.AddComponent<OnSpawnedExample>());
		SpawnPool poolPrefab = Engine.Prefab("ShapesPool", root => root.AddComponent<SpawnPool>().poolName = "Shapes").GetComponent<SpawnPool>();
		Make<DeleteAndCreateInSameFrame>("deleter", c => c.poolPrefab = poolPrefab);
		Run(0.1f);
		Assert.Contains("RunMe ran for pool Shapes", log.ToString());
		Transform shape = PoolManager.Pools["Shapes"].Spawn(prefab.transform);
		PoolManager.Pools["Shapes"].Despawn(shape);
		Assert.Contains("OnSpawned running for 'Shape(Clone)' in pool 'Shapes'", log.ToString());
		Assert.Contains("OnDespawned unning for 'Shape(Clone)' in pool 'Shapes'", log.ToString());
		// Spawning right after a despawn must hand back the same instance, which shows the pool
		// reuses despawned objects.
		Assert.Same(shape, PoolManager.Pools["Shapes"].Spawn(prefab.transform));
		Run(2f);
		Assert.True(PoolManager.Pools.ContainsKey("Shapes"));
		Assert.False(shape.gameObject.activeSelf);
		Run(2f);
		Assert.True(PoolManager.Pools.ContainsKey("Shapes"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PoolDespawnsParticlesWhenDoneAndAudioWhenStopped()
	{
		var pool = Make<SpawnPool>("Particles", p => p.poolName = "Particles");
		ParticleSystem particles = Engine.Prefab("Sparks", root => root.AddComponent<ParticleSystem>().duration = 0.5f).GetComponent<ParticleSystem>();
		Make<ReallySimpleParticleSpawner>("spawner", s => { s.poolName = "Particles"; s.prefab = particles; });
		Make<ParticleWaitTest>("waiter", s => { s.particlesPoolName = "Particles"; s.particleSystemPrefab = particles; });
		Run(3.1f);
		// Only active copies with the (Clone) suffix are counted, and with sparks lasting 0.5
		// seconds the test accepts one to three of them at 3.1 seconds.
		int alive = Engine.Live.Count(g => g.activeInHierarchy && g.name == "Sparks(Clone)");
		Assert.InRange(alive, 1, 3);

		// The clip lengths, 0.5 seconds for the sound and 30 for the music, let the checks below
		// tell the two apart by how long their spawned copies stay active.
		AudioSource sound = Engine.Prefab("Sound", root => root.AddComponent<AudioSource>().clip = new AudioClip { length = 0.5f }).GetComponent<AudioSource>();
		AudioSource music = Engine.Prefab("Music", root => root.AddComponent<AudioSource>().clip = new AudioClip { length = 30f }).GetComponent<AudioSource>();
		var audio = Make<SpawnPool>("Audio", p => { p.poolName = "Audio"; p.gameObject.AddComponent<ReallySimpleAudioSpawner>(); });
		audio.GetComponent<ReallySimpleAudioSpawner>().prefab = sound;
		audio.GetComponent<ReallySimpleAudioSpawner>().musicPrefab = music;
		Run(6.1f);
		Func<string, int> playing = name => Engine.Live.Count(g => g.activeInHierarchy && g.name == name + "(Clone)");
		Assert.Equal(1, playing("Sound"));
		Assert.Equal(1, playing("Music"));
		Run(2.1f);
		Assert.Equal(0, playing("Music"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void GafResourceLoadersFindPreloadedResourcesAndTheStaticOneAsserts()
	{
		var loader = Make<GAFCustomResourceLoader>("loader");
		var resource = new GAFTexturesResourceInternal { name = "atlas" };
		// PreloadedResources is a private instance field, so reflection is needed to add a
		// resource for the lookup to find.
		var list = (List<GAFTexturesResourceInternal>)typeof(GAFCustomResourceLoader).GetField("PreloadedResources", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(loader);
		list.Add(resource);
		Assert.Same(resource, loader.getResource("atlas"));
		Assert.Null(loader.getResource("other"));
		Assert.Null(GAFCustomStaticResourceLoader.getResource("atlas"));
		Assert.Contains("GAFCustomStaticResourceLoader::getResource", log.ToString());
	}

	[Fact]
	public void ShuffleKeepsTheItemsAndMixesInterleave()
	{
		var list = Enumerable.Range(0, 20).ToList();
		list.Shuffle();
		// Sorting the shuffled list and comparing it with 0 to 19 checks that Shuffle only
		// reorders, losing or duplicating nothing.
		Assert.Equal(Enumerable.Range(0, 20), list.OrderBy(i => i));
		// The expected values show Mix inserting one item of the second list after each run of the
		// first, with runs of 2 for 4 and 2 items and runs of 1 for 5 and 3 items, leftovers of
		// the first list at the end, and an empty second list changing nothing.
		Assert.Equal(new[] { "a", "b", "X", "c", "d", "Y" }, new[] { "a", "b", "c", "d" }.Mix(new[] { "X", "Y" }));
		Assert.Equal(new[] { "a", "X", "b", "Y", "c", "Z", "d", "e" }, new[] { "a", "b", "c", "d", "e" }.Mix(new[] { "X", "Y", "Z" }));
		Assert.Equal(new[] { "a", "b" }, new[] { "a", "b" }.Mix(new string[0]));
		// MixSpecial puts each inserted item before its run instead, and these two cases give the
		// same result whichever list is passed first.
		Assert.Equal(new[] { "X", "a", "b", "Y", "c", "d" }, new[] { "a", "b", "c", "d" }.MixSpecial(new[] { "X", "Y" }));
		Assert.Equal(new[] { "X", "a", "b", "Y", "c", "d" }, new[] { "X", "Y" }.MixSpecial(new[] { "a", "b", "c", "d" }));
	}
}
