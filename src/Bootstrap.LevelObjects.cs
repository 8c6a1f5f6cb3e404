/*
 * Builds three more levels on MakeLevel's platforms, gap and bridge hint, each adding one
 * mechanism. The first adds a chained boulder with a breakable crate and a scratch ticket. The
 * second adds a sword death scene, a timed exploding keg and a second hint line, and the third
 * adds eraser tutorial triggers. They are appended after the two base levels, so their order in
 * the list fixes their slot in every book. Events are wired with UnityEditor.Events persistent
 * listeners, which are stored on the prefab rather than added at run time.
 */
using System.Collections.Generic;
using UnityEditor.Events;
using UnityEngine;
using Environment = DWTD4.Environment;

public static partial class Bootstrap
{
    // Levels 3 to 5 of a sketchbook: each adds level objects to the bridge level.
    static partial void MakeLevelObjects(List<GameObject> levels)
    {
        // These take indices 2, 3 and 4; with five levels, a book's third level is the boulder
        // level and its fifth is the eraser level.
        levels.Add(MakeBoulderLevel());
        levels.Add(MakeCastleLevel());
        levels.Add(MakeEraserLevel());
    }

    // A boulder hanging on a chain over a breakable crate, and a scratch ticket on the way.
    static GameObject MakeBoulderLevel()
    {
        var root = MakeLevel("Level_Boulder", Environment.Construction);
        // A static body keeps the chain's top fixed.
        var anchor = Block("ChainAnchor", root.transform, new Vector2(2, 4), new Vector2(0.5f, 0.5f)).AddComponent<Rigidbody2D>();
        anchor.bodyType = RigidbodyType2D.Static;
        var boulder = Block("Boulder", root.transform, new Vector2(2, 1), new Vector2(1, 1));
        boulder.tag = "FallingKill";
        boulder.AddComponent<Rigidbody2D>();

        var link = Prefab("ChainLink");
        link.transform.localScale = new Vector3(0.5f, 0.2f, 1);
        var chainLink = link.AddComponent<ChainLink>();
        chainLink.sprite = link.AddComponent<SpriteRenderer>();
        chainLink.sprite.sprite = blank;
        link.AddComponent<Rigidbody2D>();
        chainLink.hingeJoint = link.AddComponent<HingeJoint2D>();
        var chain = Child("Chain", root.transform, false).AddComponent<ChainSpawner>();
        chain.linkPrefab = chainLink;
        // The chain runs from y 3.75, the anchor's bottom edge (4 - 0.25), to y 1.5, the boulder's
        // top edge (1 + 0.5).
        chain.verts = new[] { new Vector2(2, 3.75f), new Vector2(2, 1.5f) };
        chain.startAnchoredObject = anchor;
        // The end anchor is a HingeJoint2D on the boulder, while the start anchor is the anchor
        // block's Rigidbody2D.
        chain.endAnchoredObject = boulder.AddComponent<HingeJoint2D>();

        // The crate's bottom sits at y -2.5, on the right platform, which spans x 4 to 9.
        var crate = Block("Crate", root.transform, new Vector2(5, -2), new Vector2(1, 1));
        crate.AddComponent<Rigidbody2D>();
        var breakable = crate.AddComponent<Breakable>();
        breakable.impactToBreak = 1;
        breakable.destructionPfx = Prefab("CrateDebris").AddComponent<TimedDestroy>();

        // At x 3 the ticket lies over the gap, just left of the right platform and above the
        // bridge hint at y -2.4.
        var ticket = Block("ScratchieTicket", root.transform, new Vector2(3, -2), new Vector2(0.5f, 0.5f));
        ticket.GetComponent<Collider2D>().isTrigger = true;
        root.GetComponent<LevelSegment>().scratchiePickup = ticket.AddComponent<ScratchiePickup>();
        return root;
    }

    // A sword with its death scene, a second hint shown from a trigger, and a keg that erupts on a timer.
    static GameObject MakeCastleLevel()
    {
        var root = MakeLevel("Level_Castle", Environment.Medieval);
        var segment = root.GetComponent<LevelSegment>();
        segment.showTutorialHint = true;
        // The tutorial hint waits for two deaths.
        segment.numDeathsForHint = 2;

        var cutscene = Prefab("DeathCutscene_Sword").AddComponent<DeathCutscene>();
        cutscene.animName = "SwordFall";
        cutscene.animator = cutscene.gameObject.AddComponent<Animator>();
        Engine.SetAnimatorClips(cutscene.animator, null, new AnimClip("SwordFall", 2f));
        var sword = Block("Sword", root.transform, new Vector2(4, -1), new Vector2(0.3f, 2));
        sword.tag = "Kill";
        // Tagged Kill like the spikes, and pointing at the SwordFall cutscene prefab.
        sword.AddComponent<DeathSceneObject>().deathCutscenePrefab = cutscene;

        var shield = Add<LineRenderer>("HintShield", root.transform);
        shield.positionCount = 2;
        shield.SetPositions(new[] { new Vector3(3.5f, 0.5f, 0), new Vector3(3.5f, -2.4f, 0) });
        // Keeps MakeLevel's bridge line in slot 0. The shield line drops vertically at x 3.5 from
        // y 0.5 to the bridge height -2.4, just left of the sword at x 4.
        segment.hintLines = new[] { segment.hintLines[0], shield };
        var trigger = Block("HintTrigger", root.transform, new Vector2(1, -2), new Vector2(0.5f, 2));
        trigger.GetComponent<Collider2D>().isTrigger = true;
        var hintTrigger = trigger.AddComponent<HintTrigger>();
        hintTrigger.hintPrompt = Child("HintPrompt", root.transform, false);
        hintTrigger.delay = 0.5f;

        var keg = Block("Keg", root.transform, new Vector2(-5, -2), new Vector2(0.8f, 1)).AddComponent<ExplosiveTrigger>();
        var spray = Child("BeerSpray", keg.transform, false);
        spray.AddComponent<BeerAudio>();
        spray.SetActive(false);
        // The spray is shown when the keg triggers and hidden on reset; both listeners are
        // persistent and carry fixed bool arguments.
        UnityEventTools.AddBoolPersistentListener(keg.onTrigger, spray.SetActive, true);
        UnityEventTools.AddBoolPersistentListener(keg.onReset, spray.SetActive, false);
        segment.timers = new[] { new LevelSegment.LevelTimer { delay = 2 } };
        // The segment's only timer calls keg.Trigger after a 2 second delay.
        UnityEventTools.AddPersistentListener(segment.timers[0].onElapsed, keg.Trigger);
        return root;
    }

    // The hint shows from the start; a trigger halfway starts the eraser tutorial across it.
    static GameObject MakeEraserLevel()
    {
        var root = MakeLevel("Level_Eraser", Environment.Winter);
        var segment = root.GetComponent<LevelSegment>();
        segment.showTutorialHint = true;
        // Zero deaths are needed, so the hint shows from the first attempt.
        segment.numDeathsForHint = 0;

        var trigger = Block("EraserHintTrigger", root.transform, new Vector2(-1, -2), new Vector2(0.5f, 2));
        trigger.GetComponent<Collider2D>().isTrigger = true;
        var eraserHint = trigger.AddComponent<EraserHintTrigger>();
        eraserHint.hintPrompt = Child("EraserPrompt", root.transform, false);
        // A vertical stroke at x 1 from y -1.5 to -3.3, crossing the bridge hint at y -2.4.
        eraserHint.hintVerts = new[] { new Vector2(1, -1.5f), new Vector2(1, -3.3f) };
        // The end trigger stands at x 5, on the right platform past the gap.
        var end = Block("EraserHintEnd", root.transform, new Vector2(5, -2), new Vector2(0.5f, 2));
        end.GetComponent<Collider2D>().isTrigger = true;
        end.AddComponent<EraserHintEnd>();
        return root;
    }
}
