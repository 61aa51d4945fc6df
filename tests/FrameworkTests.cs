/*
 * Exercises the framework helpers one at a time against the scripted engine: resource loading and
 * pooling, audio playback and sound pooling, download initialisation, typed reads from string
 * columns, tag-filtered logging, queued tasks and callbacks, timed destruction, the city block
 * generator and renderer sorting order. Each test inherits GameTest's fresh data folder and empty
 * engine. Time moves forward through Step or the Run command host. Results are checked through
 * public members and the captured Output text, or through reflection where the state is private.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MMO.Framework;
using UnityEngine;
using Xunit;

public class FrameworkTests : GameTest
{
    /// <summary>
    /// Advances the example scene by the given game seconds, so per-frame work such as destruction
    /// and the end of a sound happens before the next assertion.
    /// </summary>
    private static void Step(float seconds)
    {
        ExampleScene.Run(seconds);
    }

    [Fact]
    public void ResourceManagerHandsOutLiveAndPooledInstances()
    {
        var manager = GTResourceManager.Instance;
        var prefab = Resources.Load<GameObject>("LevelStackRun/Prefabs/snow");
        // Loading a GameObject through the manager gives a new instance placed among the scene
        // roots, not the prefab asset itself. A Material load returns the very asset that
        // Resources hands out.
        var instance = manager.Load<GameObject>("LevelStackRun/Prefabs/snow");
        Assert.NotSame(prefab, instance);
        Assert.Contains(instance, EngineHost.Roots());
        var material = Resources.Load<Material>("LevelStackRun/Prefabs/Checkerboard");
        Assert.Same(material, manager.Load<Material>("LevelStackRun/Prefabs/Checkerboard"));

        // A released pooled object is deactivated and kept. The next request for the same prefab
        // hands back that same object, reactivated.
        var pooled = manager.GetObject("LevelStackRun/Prefabs/snow");
        manager.ReleaseInstantiateGameObject(pooled);
        Assert.False(pooled.activeSelf);
        Assert.Same(pooled, manager.GetInstantiateGameObjectByPrefab(prefab));
        Assert.True(pooled.activeSelf);

        // Once a pooled object is released and then destroyed, the pool must not return the dead
        // reference: after a frame, the next request yields a fresh instance. The == null check
        // uses Unity's equality, under which a destroyed object reads as null.
        manager.ReleaseInstantiateGameObject(pooled);
        UnityEngine.Object.Destroy(pooled);
        Step(0.02f);
        var next = manager.GetInstantiateGameObjectByPrefab(prefab);
        Assert.False(next == null);
        Assert.NotSame(pooled, next);
    }

    [Fact]
    public void AudioManagerPlaysPoolsAndSilencesSources()
    {
        // Clip assets are written as .clip.json files under Resources/TestAudio beside the test
        // binary: a beep of length 1 and a song of length 30. The Step timings of about one second
        // below are sized to the beep.
        var folder = Path.Combine(AppContext.BaseDirectory, "Resources", "TestAudio");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "beep.clip.json"), "{\"length\": 1}");
        File.WriteAllText(Path.Combine(folder, "song.clip.json"), "{\"length\": 30}");
        var audio = GTMonoSingleton<GTAudioManager>.Instance;
        audio.SetRoot(new GameObject("Root").transform);
        // Sound volume and the active flag are static settings, so the finally block puts them
        // back for later tests.
        GTAudioManager.SoundAudioVolume = 0.5f;
        try
        {
            // Music plays looping.
            audio.PlayMusic("TestAudio/song");
            Assert.True(audio.MusicAudioSource.isPlaying && audio.MusicAudioSource.loop);
            // The song already playing is left alone (not set up and started again).
            audio.MusicAudioSource.loop = false;
            audio.PlayMusic("TestAudio/song");
            Assert.False(audio.MusicAudioSource.loop);
            // A different clip name replaces the current music.
            audio.PlayMusic("TestAudio/beep");
            Assert.Equal("beep", audio.MusicAudioSource.clip.name);

            // PlaySound scales its per-call volume by the global sound volume: 0.8 × 0.5 = 0.4.
            var sound = audio.PlaySound("TestAudio/beep", 0.8f);
            Assert.Equal(0.4f, sound.source.volume, 3);
            // At 1.05 s the beep's source still holds its clip. After another 0.1 s the source's
            // clip has been cleared.
            Step(1.05f);
            Assert.NotNull(sound.source.clip);
            Step(0.1f);
            Assert.Null(sound.source.clip);
            // Stopping the handle of a finished sound frees nothing twice and stops no later sound.
            audio.StopSound(sound);
            // The cleared source is reused by the next PlaySound, so the stale handle and the new
            // one share a source. Stopping the stale handle must leave the newer clip in place.
            var again = audio.PlaySound("TestAudio/beep", 1f);
            Assert.Same(sound.source, again.source);
            audio.StopSound(sound);
            Assert.NotNull(again.source.clip);
            // While that source is busy, another PlaySound gets a different source.
            Assert.NotSame(again.source, audio.PlaySound("TestAudio/beep", 1f).source);

            var owner = new GameObject("Owner");
            var clip = Resources.Load<AudioClip>("TestAudio/beep");
            // NewAudioSource puts the source on a child at Sounds/<name> under the owner. This
            // call yields a 2D source (spatialBlend 0), while the next one, with different
            // distance arguments and last flag, is fully 3D (1).
            var flat = audio.NewAudioSource(owner, "hit", 0, 0, 1, clip, false, true, true);
            Assert.Equal(0f, flat.spatialBlend);
            Assert.Same(flat.gameObject, owner.transform.Find("Sounds/hit").gameObject);
            Assert.Equal(1f, audio.NewAudioSource(owner, "far", 1, 10, 1, clip, false, true, false).spatialBlend);
            // Each call adds a new high-pass filter rather than reusing one, so two calls leave
            // two components.
            audio.NewHighPassFilter(flat, 500, 2);
            audio.NewHighPassFilter(flat, 800, 1);
            Assert.Equal(2, flat.GetComponents<AudioHighPassFilter>().Length);

            // Turning sound and music off mutes pooled sounds, owner-created sources and the music
            // source alike. SetSoundVolume sets the created source's volume to 0.3.
            audio.SetSoundActive(false);
            audio.SetSoundVolume(0.3f);
            audio.SetMusicActive(false);
            Assert.True(sound.source.mute && flat.mute && audio.MusicAudioSource.mute);
            Assert.Equal(0.3f, flat.volume);
            // After a further 1.05 s, the Sounds/hit child no longer exists.
            Step(1.05f);
            Assert.True(owner.transform.Find("Sounds/hit") == null);

            // PlayClipAtPoint honours the static SoundAudioActive switch: while it is off, no "One
            // shot audio" root object is created.
            GTAudioManager.SoundAudioActive = false;
            audio.PlayClipAtPoint("TestAudio/beep", Vector3.zero);
            Assert.DoesNotContain(EngineHost.Roots(), r => r.name == "One shot audio");
            GTAudioManager.SoundAudioActive = true;
            audio.PlayClipAtPoint("TestAudio/beep", Vector3.zero);
            Assert.Contains(EngineHost.Roots(), r => r.name == "One shot audio");
        }
        finally
        {
            GTAudioManager.SoundAudioVolume = 1f;
            GTAudioManager.SoundAudioActive = true;
        }
    }

    [Fact]
    public void DownloadInitKeepsThePathAndTheDownloadedList()
    {
        // A downloadedfiles.txt listing two bundle names is placed in the test's data folder
        // before Init reads it.
        Directory.CreateDirectory(DataPath);
        File.WriteAllLines(Path.Combine(DataPath, "downloadedfiles.txt"), new[] { "a.bundle", "b.bundle" });
        var download = new GameObject("Download").AddComponent<GTDownload>();

        download.Init(DataPath, false);

        // The path and the downloaded list are private, so reflection reads m_DataPath and
        // m_DownloadedFileList. Each listed name becomes a key, and exactly two are kept.
        var flags = BindingFlags.NonPublic | BindingFlags.Instance;
        Assert.Equal(DataPath, typeof(GTDownload).GetField("m_DataPath", flags).GetValue(download));
        var list = (Hashtable)typeof(GTDownload).GetField("m_DownloadedFileList", flags).GetValue(download);
        Assert.True(list.ContainsKey("a.bundle") && list.ContainsKey("b.bundle") && list.Count == 2);
    }

    [Fact]
    public void StringColumnsReadTypedValues()
    {
        // Each extension read parses the cell at an index into the requested type. An empty cell
        // reads as ColType.Red.
        var row = new[] { "7", "-3", "2.5", "true", "Cyan", "" };
        Assert.Equal(7, row.GetInt32(0));
        Assert.Equal((short)-3, row.GetInt16(1));
        Assert.Equal(2.5f, row.GetFloat(2));
        Assert.True(row.GetBool(3));
        Assert.Equal(LevelStackRunDataItem.ColType.Cyan, row.GetEnum<LevelStackRunDataItem.ColType>(4));
        Assert.Equal(LevelStackRunDataItem.ColType.Red, row.GetEnum<LevelStackRunDataItem.ColType>(5));
        // Index 9 lies past the six cells, yet each read returns the type's zero, false or empty
        // value rather than throwing.
        Assert.Equal(0L, row.GetInt64(9));
        Assert.Equal(0u, row.GetUInt32(9));
        Assert.False(row.GetBool(9));
        Assert.Equal(string.Empty, row.GetString(9));

        // Vector cells are parsed from the parenthesised form. Text without parentheses, such as
        // 1,2,3, reads as zero, as does an index past the end of the list.
        var list = new List<string> { "(1,2,3)", "(4,5)", "1,2,3" };
        Assert.Equal(new Vector3(1, 2, 3), list.GetVector3(0));
        Assert.Equal(new Vector2(4, 5), list.GetVector2(1));
        Assert.Equal(Vector3.zero, list.GetVector3(2));
        Assert.Equal(Vector2.zero, list.GetVector2(7));
        Assert.Equal((ushort)0, list.GetUInt16(7));
    }

    [Fact]
    public void LogPrintsOnlyOpenTags()
    {
        // A tag prints nothing until Open is called for it. After that, D, W and E print the tag
        // in brackets, with warnings and errors prefixed "Warning: " and "Error: ".
        GTLog.D("TAG_TEST_CLOSED", "hidden");
        GTLog.Open("TAG_TEST_OPEN");
        GTLog.D("TAG_TEST_OPEN", "debug");
        GTLog.W("TAG_TEST_OPEN", "warn");
        GTLog.E("TAG_TEST_OPEN", "error");

        var output = Output.ToString();
        Assert.DoesNotContain("hidden", output);
        Assert.Contains("[TAG_TEST_OPEN] debug", output);
        Assert.Contains("Warning: [TAG_TEST_OPEN] warn", output);
        Assert.Contains("Error: [TAG_TEST_OPEN] error", output);
    }

    [Fact]
    public void AsyncTasksAndCallbacksRunOnceInOrder()
    {
        var order = new List<string>();
        // Task c is queued from inside a while Execute runs, yet it still comes after b, which was
        // queued before. Across both Execute calls no task runs twice.
        GTAsync.Instance.Run(() => { order.Add("a"); GTAsync.Instance.Run(() => order.Add("c")); });
        GTAsync.Instance.Run(() => order.Add("b"));
        GTAsync.Instance.Execute();
        GTAsync.Instance.Execute();
        Assert.Equal(new[] { "a", "b", "c" }, order);
        // A task that throws runs once, and the tasks before it do not run again.
        GTAsync.Instance.Run(() => order.Add("d"));
        GTAsync.Instance.Run(() => { throw new InvalidOperationException(); });
        Assert.Throws<InvalidOperationException>(() => GTAsync.Instance.Execute());
        GTAsync.Instance.Execute();
        Assert.Equal(new[] { "a", "b", "c", "d" }, order);

        // The same delegate is added twice and the callback invoked twice, yet x appears only
        // twice in total. Invoke(false) leaves the callback invokable, while plain Invoke ends it.
        var callback = new GTCallback();
        Action add = () => order.Add("x");
        callback.AddListener(add);
        callback.AddListener(add);
        callback.Invoke(false);
        Assert.True(callback.CanInvoke());
        callback.Invoke();
        Assert.False(callback.CanInvoke());
        Assert.Equal(2, order.Count(o => o == "x"));
    }

    [Fact]
    public void TimedDestroyCallsBackOnceAndStopHaltsIt()
    {
        int calls = 0;
        Step(0.1f);
        var doomed = new GameObject("Doomed").AddComponent<GTGameObjectDestroy>();
        // Init(1, ...) schedules destruction after one second with a callback. Stop on the second
        // component cancels both its destruction and its callback.
        doomed.Init(1, () => calls++);
        var kept = new GameObject("Kept").AddComponent<GTGameObjectDestroy>();
        kept.Init(1, () => calls += 10);
        kept.Stop();

        // At 0.9 s doomed still exists, and by 1.1 s it is destroyed. A further second adds only
        // doomed's single call (1, not 11), and kept survives.
        Step(0.9f);
        Assert.False(doomed == null);
        Step(0.2f);
        Assert.True(doomed == null);
        Step(1f);
        Assert.Equal(1, calls);
        Assert.False(kept == null);
    }

    [Fact]
    public void CityGeneratorBuildsAndClearsBlocks()
    {
        // The generator is added through the command host and given length 4. Generate then builds
        // 4 × 4 = 16 block children, plus one floor as child 16.
        Run("add LevelStackRunCityGenerate");
        var city = ExampleScene.Find("LevelStackRunCityGenerate").GetComponent<LevelStackRunCityGenerate>();
        city.length = 4;
        Run("call LevelStackRunCityGenerate Generate", "wait 0.02");
        Assert.Equal(4 * 4 + 1, city.transform.childCount);
        // The floor carries no BoxCollider and is scaled to 10000 × 1 × 10000.
        var floor = city.transform.GetChild(16);
        Assert.Null(floor.GetComponent<BoxCollider>());
        Assert.Equal(new Vector3(10000, 1, 10000), floor.localScale);
        // The sixteen block positions sum to zero on x and z, so the grid is centred on the
        // generator.
        var sum = Enumerable.Range(0, 16).Select(i => city.transform.GetChild(i).localPosition).Aggregate((a, b) => a + b);
        Assert.Equal((0f, 0f), (sum.x, sum.z));
        Assert.All(city.GetComponentsInChildren<MeshRenderer>(), r => Assert.Equal(HideFlags.NotEditable, r.gameObject.hideFlags));

        // Clear removes every child, the floor included.
        Run("call LevelStackRunCityGenerate Clear", "wait 0.02");
        Assert.Equal(0, city.transform.childCount);

        // A cube already parented under an object is flagged NotEditable as soon as the generator
        // component is added, without Generate being called.
        var built = new GameObject("Built");
        var block = GameObject.CreatePrimitive(PrimitiveType.Cube);
        block.transform.SetParent(built.transform);
        built.AddComponent<LevelStackRunCityGenerate>();
        Assert.Equal(HideFlags.NotEditable, block.hideFlags);
    }

    [Fact]
    public void SorterOrderSetsTheRenderersOrder()
    {
        // MaterialSorterOrder copies its sortingOrder onto the MeshRenderer of the same object
        // within one frame step.
        var go = new GameObject("Sorted");
        var renderer = go.AddComponent<MeshRenderer>();
        go.AddComponent<MaterialSorterOrder>().sortingOrder = 5;
        Step(0.02f);
        Assert.Equal(5, renderer.sortingOrder);
    }
}
