/*
 * Builds the game scene from code, starting with the camera and manager. It then adds the 6 by 8
 * board with its walls and out-of-board trigger, the spawners with the prefabs they draw from, the
 * striker input, the effects and the pools. Almost every object is handed straight to a field of
 * GameManagerController, LevelManger or a spawner, so those components reach their parts through
 * these assignments. Each prefab comes from one Prefab callback below, is built once and is shared
 * by whoever receives it. The canvas, online match and tutorial follow last, through the other
 * builders, in that order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The game scene: the board (a grid of cells named by index, four walls), the level builders and
/// their pools with the prefabs they take from, the striker's input, the level map, the in-game
/// panels, and the online match's managers. Board x/z is screen pixels / 100, so the marble on
/// cell (x, z) is touched at screen (100x, 100z).
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// GridColumns times GridRows gives the 48 cells the board is built from.
    /// </summary>
    public const int GridColumns = 6, GridRows = 8;

    static void BuildGameScene()
    {
        GameObject cameraObject = Obj("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        var shake = cameraObject.AddComponent<CameraShakingEffect>();

        GameObject managerObject = Obj("GameManager");
        managerObject.AddComponent<AudioSource>();
        var gm = managerObject.AddComponent<GameManagerController>();
        managerObject.AddComponent<GameStateManager>();
        gm.CameraShake = shake;

        // The board.
        GameObject grid = Obj("Grid");
        // Cells are named by their index, so "Grid/13" finds one. The same list becomes the marble
        // spawner's _Grid.
        var cells = new List<GameObject>();
        for (int i = 0; i < GridColumns * GridRows; i++)
        {
            GameObject cell = Obj(i.ToString(), grid.transform);
            // Cell i sits at column i % 6 and row i / 6, shifted by one in x and two in z; cell 13
            // is at local (2, 0, 4). The cells cover x 1 to 6 and z 2 to 9.
            cell.transform.localPosition = new Vector3(1 + i % GridColumns, 0, 2 + i / GridColumns);
            cell.AddComponent<Cell>();
            cell.AddComponent<BoxCollider>().isTrigger = true;
            cells.Add(cell);
        }
        GameObject walls = Obj("Walls");
        gm.Colliders = new List<Transform>();
        // The walls frame that block one unit outside it: x 0 and 7, z 1 and 10. 3.5 and 5.5 are
        // its centres, (1 + 6) / 2 and (2 + 9) / 2. Each wall's transform also goes into
        // gm.Colliders.
        foreach (var (name, x, z) in new[] { ("LeftWall", 0f, 5.5f), ("RightWall", 7f, 5.5f), ("BottomWall", 3.5f, 1f), ("TopWall", 3.5f, 10f) })
        {
            GameObject wall = Obj(name, walls.transform);
            wall.transform.position = new Vector3(x, 0.5f, z);
            wall.AddComponent<BoxCollider>();
            wall.AddComponent<Side_wall>();
            gm.Colliders.Add(wall.transform);
        }
        GameObject outside = Obj("OutOfBoard");
        outside.AddComponent<BoxCollider>().isTrigger = true;
        outside.AddComponent<BombResetter>();

        // The level builders and their pools.
        GameObject levelObject = Obj("LevelManager");
        var level = levelObject.AddComponent<LevelManger>();
        var spawner = levelObject.AddComponent<kanchaySpawner>();
        // Each spawner's pool sits on the same LevelManager object. The hole and prop spawners
        // also get the marble spawner, and the level and the manager point at the same three
        // spawners.
        spawner.kanchaypool = levelObject.AddComponent<KanchayPool>();
        spawner._Grid = cells;
        spawner.yPos = 1f;
        spawner.playerKancha = StrikerPrefab();
        // Eight marble prefabs, Kancha1 to Kancha8, whose bodies are kancha1 to kancha8 with
        // materials of the same names. All are tagged kancha.
        spawner.kanchay = Many(8, i => MarblePrefab("Kancha" + (i + 1), "kancha" + (i + 1), "kancha"));
        spawner.goldenKancha = MarblePrefab("GoldenKancha", "goldenkancha", "goldenkancha");
        spawner.bomb = Prefab("bomb", go =>
        {
            go.tag = "bomb";
            // The bomb has the same mass 2 and radius 0.3 as the marbles and the striker.
            go.AddComponent<Rigidbody>().mass = 2;
            go.AddComponent<SphereCollider>().radius = 0.3f;
            go.AddComponent<MeshRenderer>().sharedMaterial = Material("bomb");
            go.AddComponent<Bomb>();
        });
        var holes = levelObject.AddComponent<HoleSpawner>();
        holes.hole_pool = levelObject.AddComponent<HolePool>();
        holes.kanchaySpawner = spawner;
        // The "00" format pads the number: i = 0 gives mesh01 and i = 10 gives mesh11.
        holes.holes = Many(11, i => HolePrefab("mesh" + (i + 1).ToString("00")));
        var props = levelObject.AddComponent<PropSpawner>();
        props.proppool = levelObject.AddComponent<PropPool>();
        props.kanchaySpawner = spawner;
        // One prop prefab per PropTags entry, so adding a tag adds a prefab.
        props.props = Many(PropTags.Length, i => PropPrefab(PropTags[i]));
        var bonus = levelObject.AddComponent<BonusSpawner>();
        bonus.bonusPool = levelObject.AddComponent<BonusPool>();
        level.kanchaySpawner = spawner;
        level.holeSpawner = holes;
        level.propSpawner = props;
        gm.Kanchayspawner = spawner;
        gm.Holespawner = holes;
        gm.PropSpawner = props;
        gm.spawnbonus = bonus;
        // i = 0 gives bonus5, tagged bonus5 and reading "+5", since Substring(5) drops "bonus".
        // The order 5, 15, 25, 35, 50, 45 is the order of gm.bonuses.
        gm.bonuses = Many(6, i => Prefab("bonus" + new[] { 5, 15, 25, 35, 50, 45 }[i], go =>
        {
            go.tag = go.name;
            go.AddComponent<Text>().text = "+" + go.name.Substring(5);
        }));

        GameObject inputObject = Obj("InputController");
        var input = inputObject.AddComponent<GameInputController>();
        inputObject.AddComponent<KanchaSelection>();
        input.ConstForce = 10f;
        input.Swipe = Obj("Swipe", inputObject.transform);
        input.Swipe.transform.position = new Vector3(0, 0.1f, 0);
        gm.InputController = input;

        gm.Swipetrail = Obj("SwipeTrail", null, false);
        gm.Swipetrail.AddComponent<LineRenderer>().sharedMaterial = Material("trail");
        gm.SwipeLineRendererTextures = Many(7, i => (Texture)Texture("trail" + i));
        gm.Kanchamaterials = Many(4, i => Material("kancha" + i));
        gm.holesMaterials = Many(5, i => (Texture)Texture("ground" + i));
        // These physic materials, like the striker's below, are made with only a name, so they
        // keep Unity's default friction and bounce.
        gm.Dry = new PhysicMaterial("Dry");
        gm.Wet = new PhysicMaterial("Wet");
        gm.Sandy = new PhysicMaterial("Sandy");
        gm.Levelprice = 25;
        // A chained assignment sets all six hit counts to 10.
        gm.MetalHits = gm.BomberRangHits = gm.JumpyHits = gm.SpeedyHits = gm.MagicHits = gm.BouncyHits = 10;

        Obj("TargetMarker").AddComponent<FollowKancha>();
        gm.hand = Obj("hand", null, false);
        gm.hand.transform.position = new Vector3(0, 2, 0);
        gm.hand.AddComponent<AnimateHand>();
        gm.hand.AddComponent<Animator>();
        GameObject effects = Obj("Effects");
        gm.radar_effect = Obj("radar_effect", effects.transform, false);
        gm.radar_effect.AddComponent<RoateObject>();
        gm.strikeEffect = Obj("strikeEffect", effects.transform, false);
        gm.pow_effect = Obj("pow_effect", effects.transform, false);
        gm.magic_effect_hit = Obj("magic_effect_hit", effects.transform, false);
        gm.bombFlash = Obj("bombFlash", effects.transform, false);
        gm.dholEffect = Obj("dholEffect", effects.transform, false);
        gm.MagicPoofEffect = Obj("MagicPoofEffect", effects.transform, false);
        gm.BouncyPoofEffect = Obj("BouncyPoofEffect", effects.transform, false);
        gm.BlobPoofEffect = Obj("BlobPoofEffect", effects.transform, false);
        gm.Damage = Obj("Damage", effects.transform, false);
        gm.Damage.AddComponent<SpriteRenderer>();
        gm.Damage.AddComponent<PlayerMissedEffect>();
        gm.foul = Obj("foul", effects.transform, false);
        gm.score_up = Many(3, i => Obj("score_up" + i, effects.transform, false));
        gm.scoreCountEffect = effects.AddComponent<ScoreCountEffect>();

        // The generic object pool (no level takes from it yet) and the power-up striker pool.
        var pools = Obj("ObjectPoolsManager").AddComponent<ObjectPoolsManager>();
        // The pool is configured to pre-populate three copies of the one prefab made here.
        pools.PoolConfigs.Add(new PoolContainer { Prefab = Prefab("PooledObject", go => go.AddComponent<PooledObjectImplimentation>()), PrePopulateNumber = 3 });
        levelObject.AddComponent<PowerUpPool>();

        BuildGameUi(gm, input, level);
        BuildOnlineMatch(gm, spawner);
        BuildTutor(gm);
    }

    /// <summary>
    /// Each tag names its prop prefab, the prefab's tag and its material.
    /// </summary>
    static readonly string[] PropTags = { "box", "wrapper", "cap", "matchStick1", "matchStick2", "rock1", "rock2", "rock3", "stone1", "stone2", "stone3" };

    /// <summary>A marble: a root with a shadow as child 0 and the body as child 1.</summary>
    static GameObject MarblePrefab(string name, string bodyName, string tag)
    {
        return Prefab(name, root =>
        {
            // The tag goes on both the root and the body, so either matches a tag lookup.
            root.tag = tag;
            Obj("shadow", root.transform);
            GameObject body = Obj(bodyName, root.transform);
            body.tag = tag;
            body.AddComponent<Rigidbody>().mass = 2;
            body.AddComponent<SphereCollider>().radius = 0.3f;
            body.AddComponent<MeshRenderer>().sharedMaterial = Material(bodyName);
            Obj("inner", body.transform).AddComponent<MeshRenderer>();
            body.AddComponent<PhotonView>();
            body.AddComponent<EnemyKanchay>();
            // Only the golden prefab gets a GoldenKancha, with a score of 50.
            if (tag == "goldenkancha") body.AddComponent<GoldenKancha>().Score = 50;
            // The shadow keeps its place under the body without rolling with it.
            root.transform.Find("shadow").gameObject.AddComponent<FixRotation>().Kancha = body.transform;
        });
    }

    static GameObject StrikerPrefab()
    {
        // The striker has the marble's layout and body (shadow first, mass 2, radius 0.3) but is
        // tagged Player and uses toon_basic. It adds hit detection, power-ups, the multiplayer
        // controller and squeezing.
        return Prefab("PlayerKancha", root =>
        {
            root.tag = "Player";
            Obj("shadow", root.transform);
            GameObject body = Obj("defaultkancha", root.transform);
            body.tag = "Player";
            body.AddComponent<Rigidbody>().mass = 2;
            body.AddComponent<SphereCollider>().radius = 0.3f;
            body.AddComponent<MeshRenderer>().sharedMaterial = Material("toon_basic");
            Obj("boomerang_mesh", body.transform, false);
            body.AddComponent<PhotonView>();
            body.AddComponent<PlayerKancha>();
            var hit = body.AddComponent<BallHitDetection>();
            // The hit detection's camera shake settings: 0.3 duration and 0.2 amount.
            hit.CameraShakeDuration = 0.3f;
            hit.CameraShakeAmount = 0.2f;
            // PowerUps receives one texture per power, the bomberRang and toon_basic materials,
            // and five name-only physic materials.
            var power = body.AddComponent<PowerUps>();
            power.striker_default = Texture("striker_default");
            power.speedy = Texture("speedy");
            power.jumping = Texture("jumping");
            power.metal = Texture("metal");
            power.bouncy = Texture("bouncy");
            power.magic = Texture("magic");
            power.bomberRang_tex = Texture("bomberRang");
            power.bomberRang = Material("bomberRang");
            power.toon_basic = Material("toon_basic");
            power.bouncy_mat = new PhysicMaterial("bouncy");
            power.metal_mat = new PhysicMaterial("metal");
            power.zeroFriction_mat = new PhysicMaterial("zeroFriction");
            power.maxfriction_mat = new PhysicMaterial("maxFriction");
            power.rubber_mat = new PhysicMaterial("rubber");
            body.AddComponent<MultiplayerController>();
            // The squeeze scale widens x and z by 10 % and flattens y by 10 %.
            body.AddComponent<SqueezBall>().scale = new Vector3(1.1f, 0.9f, 1.1f);
            // The shadow is found by name after the body exists and tracks the body through
            // FixRotation, as in the marbles.
            root.transform.Find("shadow").gameObject.AddComponent<FixRotation>().Kancha = body.transform;
        });
    }

    /// <summary>A hole: its mesh, the "_hole" trigger, the pot effect ring and the grass patches.</summary>
    static GameObject HolePrefab(string name)
    {
        return Prefab(name, hole =>
        {
            hole.tag = "hole";
            // The prefab, its material and its name share one value, mesh01 to mesh11.
            hole.AddComponent<MeshRenderer>().sharedMaterial = Material(name);
            hole.AddComponent<MeshCollider>();
            GameObject trigger = Obj("_hole", hole.transform);
            trigger.AddComponent<SphereCollider>().isTrigger = true;
            // The _hole child is a sphere trigger, while the root's mesh collider is solid.
            trigger.AddComponent<DetectBallTriggering>();
            Obj("CFX4 Magical Ring", hole.transform, false).AddComponent<HoleEffect>();
            GameObject patches = Obj("patches", hole.transform, false);
            patches.AddComponent<BoxCollider>().isTrigger = true;
            patches.AddComponent<GrassPatch>().resistance = 2;
        });
    }

    static GameObject PropPrefab(string tag)
    {
        return Prefab(tag, prop =>
        {
            prop.tag = tag;
            // A prop starts half a unit up, with a solid box collider and a rigid body of default
            // mass.
            prop.transform.position = new Vector3(0, 0.5f, 0);
            prop.AddComponent<BoxCollider>();
            prop.AddComponent<Rigidbody>();
            prop.AddComponent<MeshRenderer>().sharedMaterial = Material(tag);
            prop.AddComponent<Obstacle>();
        });
    }
}
