/*
 * Builds the Main and Mission scenes in code and registers each builder with Host under its name.
 * A builder creates GameObjects through a few helpers and sets the scripts' public fields
 * directly, doing the wiring an inspector would do. Prefab gives Host.MarkPrefab an object with no
 * parent, and Hidden deactivates an object while still returning it for use in the same
 * expression. Objects created with a null parent are scene roots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Builds the two scenes as the Unity editor would have laid them out: every field the scripts
/// read is set and prefabs are marked; art and sounds are blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Only hands the builders to Host; nothing is built until a scene is loaded.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("Main", BuildMain);
        Host.RegisterScene("Mission", BuildMission);
    }

    /// <summary>
    /// The GameObject constructor adds one component for each type given, and SetParent with false
    /// keeps the new object's local values under the parent.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// The world position is set after parenting, so under a parent the local position is derived
    /// from it.
    /// </summary>
    static GameObject Place(string name, Transform parent, float x, float y, float z, params Type[] types)
    {
        GameObject go = Make(name, parent, types);
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static GameObject Prefab(string name, params Type[] types)
    {
        GameObject go = Make(name, null, types);
        Host.MarkPrefab(go);
        return go;
    }

    /// <summary>
    /// Clips carry only a name, which is what shows up in an AudioSource's played list.
    /// </summary>
    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Each point becomes a child of the path object, named after the path with an index counted
    /// from 1, so CarPath gets CarPathPoint1 to CarPathPoint3; the points keep the given world
    /// positions.
    /// </summary>
    static PathManager Path(string name, params Vector3[] points)
    {
        PathManager path = Make(name, null).AddComponent<PathManager>();
        path.waypoints = points.Select((p, i) => Place(name + "Point" + (i + 1), path.transform, p.x, p.y, p.z).transform).ToArray();
        return path;
    }

    static void BuildMain()
    {
        // The MainCamera tag is what Camera.main looks for.
        Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";
        GameObject canvas = Make("Canvas", null, typeof(RectTransform));
        GameController gc = canvas.AddComponent<GameController>();
        gc.callback = Label("Callback", canvas.transform);
        gc.lvlTxt = Label("Level", canvas.transform);
        gc.xpText = Label("XP", canvas.transform);
        gc.goldTxt = Label("Gold", canvas.transform);
        gc.cashTxt = Label("Cash", canvas.transform);
        gc.scoreTxt = Label("Score", canvas.transform);
        gc.xpBar = Make("XPBar", canvas.transform).AddComponent<Image>();
        gc.energyBar = Make("EnergyBar", canvas.transform).AddComponent<Image>();
        gc.CashEffect = Make("CashEffect", canvas.transform).AddComponent<ParticleSystem>();
        gc.GoldEffect = Make("GoldEffect", canvas.transform).AddComponent<ParticleSystem>();
        // The order fixes the indexes of Menues, and index 2 is Tasks, under which the two task
        // groups are made below.
        string[] menus = { "MainMenu", "MissionSelection", "Tasks", "GunStore", "MoreGames", "GameStore", "Settings" };
        gc.Menues = menus.Select(m => Make(m, canvas.transform, typeof(CanvasGroup))).ToArray();
        // Every menu starts fully transparent.
        foreach (GameObject menu in gc.Menues)
            menu.GetComponent<CanvasGroup>().alpha = 0;
        gc.Tasks = new[] { "DailyTask", "ContractTask" }.Select(t => Make(t, gc.Menues[2].transform, typeof(CanvasGroup))).ToArray();

        GameObject popup = Prefab("PopUp", typeof(RectTransform), typeof(AudioSource));
        GenericPopUp generic = popup.AddComponent<GenericPopUp>();
        generic.title = Label("Title", popup.transform);
        generic.msg = Label("Message", popup.transform);
        generic.buttonText = Label("ButtonText", popup.transform);
        generic.clicked = Clip("click");
        generic.popupSound = Clip("popup");
        gc.popup = popup;
        // Both result screens are built by ResultScreen, so each carries a GameUp component; only
        // GameOver also gets a GameOver script linked to the controller.
        gc.GameUp = ResultScreen("GameUp");
        gc.GameOver = ResultScreen("GameOver");
        gc.GameOver.AddComponent<GameOver>().GameC = gc;

        // The daily bonus panel starts inactive; CheckDailyBonuns.Start activates it on a day with
        // no recorded claim.
        GameObject panel = Hidden(Make("DailyBonus", canvas.transform));
        DailyBonusUiController daily = panel.AddComponent<DailyBonusUiController>();
        daily.RewardImages = new List<Button>();
        daily.RewardAmount = new List<int>();
        // Seven day buttons, each with a hidden Claimed child and an Amount label; list index 0 is
        // day 1, and the reward is the day times 100, so day 3 pays 300.
        for (int day = 1; day <= 7; day++)
        {
            GameObject button = Make("Day" + day, panel.transform, typeof(Button));
            Hidden(Make("Claimed" + day, button.transform));
            Label("Amount" + day, button.transform);
            daily.RewardImages.Add(button.GetComponent<Button>());
            daily.RewardAmount.Add(day * 100);
        }
        // The coin effect is a prefab outside the panel.
        daily.CoinsEffect = Prefab("CoinsEffect", typeof(ParticleSystem));
        daily.CoinSound = Clip("coin");
        // The checker sits on its own root object and holds the panel it opens.
        Make("DailyBonusCheck", null).AddComponent<CheckDailyBonuns>().DailyBonusPanel = panel;
        Make("GameControllerSingleton", null, typeof(GameControllerSingleton));
    }

    /// <summary>
    /// Builds a result screen as a prefab with a GameUp script whose fields point at its children
    /// and labels.
    /// </summary>
    static GameObject ResultScreen(string name)
    {
        GameObject root = Prefab(name, typeof(RectTransform));
        GameUp up = root.AddComponent<GameUp>();
        up.Title = Make("Title", root.transform);
        up.ScoreObject = Make("ScoreObject", root.transform);
        up.BonusObject = Make("BonusObject", root.transform);
        up.RewardPanel = Make("RewardPanel", root.transform);
        up.ContinueBtn = Make("ContinueBtn", root.transform);
        up.DoubleRewardBtn = Make("DoubleRewardBtn", root.transform);
        // The object is named Collect but fills the field CollectButtton.
        up.CollectButtton = Make("Collect", root.transform);
        up.ScoreTxt = Label("ScoreTxt", up.ScoreObject.transform);
        up.BonusRewardCash = Label("BonusRewardCash", up.BonusObject.transform);
        up.LevelRewardCash = Label("LevelRewardCash", up.RewardPanel.transform);
        up.LevelRewardGold = Label("LevelRewardGold", up.RewardPanel.transform);
        up.XPReward = Label("XPReward", root.transform);
        up.XPNeededTxt = Label("XPNeededTxt", root.transform);
        up.LvLTxt = Label("LvLTxt", root.transform);
        up.xpBar = Make("ResultXPBar", root.transform).AddComponent<Image>();
        up.LvLParticles = Make("LvLParticles", root.transform).AddComponent<ParticleSystem>();
        // Two AudioSource components are added to the same root, one for each field.
        up.audioSource = root.AddComponent<AudioSource>();
        up.audioSource2 = root.AddComponent<AudioSource>();
        up.LevelTitle = Clip("title");
        up.hitSound = Clip("hit");
        up.TypeWriteSound = Clip("type");
        up.messageBox = Make("MessageBox", root.transform);
        // The Box inside the message box is hidden, and its text label is made under it.
        MessageBoxSady sady = up.messageBox.AddComponent<MessageBoxSady>();
        sady.messageBox = Hidden(Make("Box", up.messageBox.transform));
        sady.messageBoxText = Label("BoxText", sady.messageBox.transform);
        // The outer message box is also deactivated after wiring, so both it and Box start
        // inactive.
        up.messageBox.SetActive(false);
        return root;
    }

    static void BuildMission()
    {
        Make("Main Camera", null, typeof(Camera), typeof(CameraControl)).tag = "MainCamera";
        // Built before the canvas, whose target count text is also named Target.
        GameObject bullet = Place("Bullet", null, 100, 1, 0, typeof(BoxCollider), typeof(Rigidbody));
        // The bullet's collider is long on z and its body is kinematic; it starts at (100, 1, 0),
        // five units across and ten ahead of the target placed below.
        bullet.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 4);
        bullet.GetComponent<Rigidbody>().isKinematic = true;
        Bullet_Preset_Controller shot = bullet.AddComponent<Bullet_Preset_Controller>();
        // The bullet camera with motion blur, the visible bullet mesh, the hidden explosion and
        // the trail are all children that move with the bullet.
        shot.Cam = Make("BulletCam", bullet.transform, typeof(Camera), typeof(MotionBlur));
        shot.ChildBullet = Make("ChildBullet", bullet.transform, typeof(MeshRenderer));
        shot.Explosion = Hidden(Make("Explosion", bullet.transform));
        shot.Extras = new[] { Make("Trail", bullet.transform) };
        // A root body target tagged Body at (105, 1, 10).
        Place("Target", null, 105, 1, 10, typeof(BoxCollider)).tag = "Body";
        GameObject canvas = Make("Canvas", null, typeof(RectTransform), typeof(AudioSource));
        GamePlayController gp = canvas.AddComponent<GamePlayController>();
        gp.click = Clip("click");
        gp.Musics = Make("Music", canvas.transform).AddComponent<AudioSource>();
        gp.GameTimerTxt = Label("Timer", canvas.transform);
        // The hit label holds its text from the start but is hidden until shown.
        gp.hitText = Label("HitText", canvas.transform, "Head Shot");
        gp.hitText.gameObject.SetActive(false);
        gp.targetText = Label("Target", canvas.transform);
        gp.scoreTxt = Label("Score", canvas.transform);
        gp.progressTxt = Label("Progress", canvas.transform);
        gp.blacky = Make("Blacky", canvas.transform).AddComponent<Image>();
        gp.CanvasObj = canvas;
        // Pause menu and loading screen are prefabs carrying the PauseMenu and Loadings scripts.
        gp.pauseMenu = Prefab("PauseMenu", typeof(RectTransform), typeof(PauseMenu));
        gp.LoadingObj = Prefab("Loading", typeof(RectTransform), typeof(Loadings));
        // The intro popup and both intro HUD parts start hidden, while the main HUD stays active.
        GameObject intro = Hidden(Make("IntroPopUp", canvas.transform));
        gp.introPopUp = new GamePlayController.IntroMessagePopup
        {
            popUp = intro,
            title = Label("IntroTitle", intro.transform),
            message = Label("IntroMessage", intro.transform),
            buttonText = Label("IntroButton", intro.transform),
            hud = Make("HUD", canvas.transform),
            introHud = new[] { Hidden(Make("IntroHud1", canvas.transform)), Hidden(Make("IntroHud2", canvas.transform)) }
        };
        // KS_GamePlayController.Start looks up the GamePlayController on the canvas and the
        // InputControl on the player, so both must exist in this scene.
        Make("LevelManager", null, typeof(KS_GamePlayController));

        GameObject player = Make("Player", null, typeof(BoxCollider), typeof(FPSPlayer), typeof(FPSRigidBodyWalker), typeof(NavMeshAgent));
        player.tag = "Player";
        player.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        InputControl input = player.AddComponent<InputControl>();
        // Six weapons become children of the player, each with a WeaponBehavior, and the list
        // keeps this order; the Sniper list starts empty.
        input.Guns = new[] { "M1911", "MP5", "M4", "Shotgun", "Sniper", "RPG" }
            .Select(g => Make(g, player.transform).AddComponent<WeaponBehavior>()).ToList();
        input.Sniper = new List<WeaponBehavior>();
        input.MovingSound = new[] { Clip("step1"), Clip("step2") };
        // Two bare root markers at z 10 and z 20.
        Place("Point1", null, 0, 0, 10);
        Place("Point2", null, 0, 0, 20);

        // The enemy starts on the first point of its path.
        GameObject enemy = Place("Enemy", null, -10, 0, 30, typeof(NavMeshAgent), typeof(Animator));
        EnemyAIController ai = enemy.AddComponent<EnemyAIController>();
        ai.enemyType = EnemyAIController.EnemyType.Simple;
        ai.path = Path("EnemyPath", new Vector3(-10, 0, 30), new Vector3(-15, 0, 35), new Vector3(-5, 0, 35));
        ai.HealthBar = Make("EnemyHealth", enemy.transform).AddComponent<Image>();

        // The car also starts on its path's first point; its explosion is a prefab with no
        // components.
        CarMoveAndDestory car = Place("Car", null, 20, 0, 30, typeof(NavMeshAgent)).AddComponent<CarMoveAndDestory>();
        car.path = Path("CarPath", new Vector3(20, 0, 30), new Vector3(20, 0, 45), new Vector3(35, 0, 45));
        car.destoryForce = 5;
        car.destoryParticle = Prefab("CarExplosion");

        // Both helicopters share this path, whose points are at height 20.
        PathManager heliPath = Path("HeliPath", new Vector3(30, 20, 10), new Vector3(30, 20, 40), new Vector3(0, 20, 40));
        Heli("FireHeli", 40, heliPath, HeliAIController.HeliTask.Fire, HeliAIController.HeliDestroyType.EnemiesType);
        HeliAIController drop = Heli("DropHeli", -40, heliPath, HeliAIController.HeliTask.SkyDivers, HeliAIController.HeliDestroyType.SpecialType);
        // The commando is a hidden child of the drop helicopter.
        GameObject commando = Hidden(Make("Commando", drop.transform, typeof(NavMeshAgent), typeof(SkyDiver)));
        drop.skyDivers = new[]
        {
            new HeliAIController.SkyDivers
            {
                // This entry replaces the empty array that Heli set for the drop helicopter.
                CommandoEnmey = commando,
                LeveLEnemiesGroup = Place("EnemiesGroup", null, -20, 0, 25),
                AlertPos = Place("AlertPoint", null, -20, 0, 20).transform,
                hoMoveNotDropPoint = new[] { 0 }
            }
        };

        // The door is a 4 by 4 by 2 trigger at z 15, and the tags list below makes it react to the
        // Player tag.
        GameObject door = Place("Door", null, 0, 0, 15, typeof(BoxCollider));
        door.GetComponent<BoxCollider>().isTrigger = true;
        door.GetComponent<BoxCollider>().size = new Vector3(4, 4, 2);
        AutomaticDoorSystem doors = door.AddComponent<AutomaticDoorSystem>();
        // One leaf, made as a child of the door, turns about Y.
        doors.doors = new[] { new AutomaticDoorSystem.Door { Name = "DoorHinge", rotation = AutomaticDoorSystem.Rotation.Y, door = Make("DoorLeaf", door.transform).transform } };
        doors.tags = new[] { "Player" };

        // A root object at (-30, 0, -10) with a box collider and a RagDollManager.
        GameObject ragdoll = Place("Ragdoll", null, -30, 0, -10, typeof(BoxCollider));
        ragdoll.AddComponent<RagDollManager>();
    }

    /// <summary>
    /// Builds a helicopter at height 20 with a kinematic body, a hoMove at speed 10 and a
    /// HeliAIController on the given path. Its power bar sits under a hidden frame, and its fire
    /// and bullet effects are prefabs named after it.
    /// </summary>
    static HeliAIController Heli(string name, float x, PathManager path, HeliAIController.HeliTask task, HeliAIController.HeliDestroyType type)
    {
        GameObject go = Place(name, null, x, 20, 0, typeof(Rigidbody));
        go.GetComponent<Rigidbody>().isKinematic = true;
        hoMove move = go.AddComponent<hoMove>();
        move.speed = 10;
        // One message per waypoint, three here, so the stub hoMove sends HeliHoMovePoint at each
        // point it reaches.
        move.messages = path.waypoints.Select(w => "HeliHoMovePoint").ToArray();
        HeliAIController heli = go.AddComponent<HeliAIController>();
        heli.path = path;
        heli.delayTime = 5;
        heli.startMove = true;
        heli.heliTask = task;
        heli.heliDestroyType = type;
        GameObject frame = Hidden(Make(name + "PowerFrame", go.transform));
        heli.engine = new HeliAIController.Engine { power = 100, powerBar = Make(name + "PowerBar", frame.transform).AddComponent<Image>(), fireParticle = Prefab(name + "Fire") };
        heli.fire = new HeliAIController.FireGameObject { bulletPrefab = Prefab(name + "Bullet"), firePoint = Make(name + "FirePoint", go.transform), range = 80 };
        // An empty array, so a helicopter carries no sky divers unless the caller fills them in.
        heli.skyDivers = new HeliAIController.SkyDivers[0];
        return heli;
    }
}
