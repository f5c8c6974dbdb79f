// The host's part: builds in code the objects that the scenes MainScene and Level1 and their prefabs would hold,
// each with the fields that the engine's inspector would set. Art is blank: sprites and materials are named placeholders.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each builder is registered under the scene name that SceneManager.LoadScene is given.
/// </summary>
public static class Scenes {
    public static void Register() {
        SceneManager.AddScene("MainScene", BuildMainScene);
        SceneManager.AddScene("Level1", BuildLevel1);
    }

    static void BuildMainScene() {
        MakeCamera();
        GameObject ocean = MakeSprite("Ocean");
        new GameObject("Music", typeof(AudioBackgroundScript));
        // The object is already in the scene, so Awake runs inside AddComponent before any of the
        // fields below are set.
        var menu = new GameObject("MainSceneManager").AddComponent<MainSceneManager>();
        menu.Ocean = ocean;
        menu.MainScenceCanvas = MakeCanvas("MainScenceCanvas", true);
        MakeText(menu.MainScenceCanvas, "Title", "Submarine war");
        menu.FirstCanvas = MakeCanvas("FirstCanvas", true);
        // The three mode buttons pass 1, 2 and 3.
        MakeButton(menu.FirstCanvas, "Survival", () => menu.SetGameMode(1));
        MakeButton(menu.FirstCanvas, "DestroyAll", () => menu.SetGameMode(2));
        MakeButton(menu.FirstCanvas, "InfiniteWar", () => menu.SetGameMode(3));
        MakeButton(menu.FirstCanvas, "Levels", menu.ShowLevelCanvas);
        MakeButton(menu.FirstCanvas, "Controls", menu.ShowControls);
        menu.QuitMissionButton = MakeButton(menu.FirstCanvas, "Quit", menu.Quit);
        // Each call overwrites StartMissionButton, so after the third call it holds the Start
        // button of InfiniteWarCanvas.
        menu.FirstMissionCanvas = MakeMissionCanvas(menu, "FirstMissionCanvas", "Survive five minutes, until the backup comes. You cannot fire.");
        menu.SecondMisssionCanvas = MakeMissionCanvas(menu, "SecondMisssionCanvas", "Destroy the 30 enemy submarines.");
        menu.InfiniteWarCanvas = MakeMissionCanvas(menu, "InfiniteWarCanvas", "Endless war: earn as many points as you can.");
        menu.InfiniteEnnemiesCanvas = MakeCanvas("InfiniteEnnemiesCanvas", false);
        for (int level = 1; level <= 6; level++) {
            // A C# for loop shares one variable across all its turns. Without this copy, every
            // lambda would read its final value and each button would call ChooseLevel(7).
            int chosen = level;
            MakeButton(menu.InfiniteEnnemiesCanvas, "Level" + level, () => menu.ChooseLevel(chosen));
        }
        menu.ControlsCanvas = MakeCanvas("ControlsCanvas", false);
        menu.ControlsText = MakeText(menu.ControlsCanvas, "ControlsText", "Left half: touch left of the round control to turn one way, right of it to turn the other. Right half: fire.");
        menu.Instructions = MakeText(menu.ControlsCanvas, "Instructions", "Dodge the enemy missiles and sink the submarines on the edges.");
        menu.LeftInput = MakeImage(menu.ControlsCanvas, "LeftInput", new Sprite("LeftInput"));
        menu.RightInput = MakeImage(menu.ControlsCanvas, "RightInput", new Sprite("RightInput"));
    }

    static Canvas MakeMissionCanvas(MainSceneManager menu, string name, string text) {
        Canvas canvas = MakeCanvas(name, false);
        MakeText(canvas, "Mission", text);
        menu.StartMissionButton = MakeButton(canvas, "Start", menu.LoadLevel1);
        return canvas;
    }

    static void BuildLevel1() {
        MakeCamera();
        new GameObject("Music", typeof(AudioBackgroundScript));
        GameObject ocean = MakeSprite("Ocean");

        // These particles are made into prefabs that last 0.5 s and 1 s of game time.
        GameObject trail = MakeParticle("MessileParticle", 0.5f), explosion = MakeParticle("FireExplosionParticle", 1);
        GameObject missilePrefab = MakeSprite("Missile", "Projectile");
        // This gives the missile bounds of 0.2 by 0.1 instead of the default 1 by 1.
        missilePrefab.GetComponent<SpriteRenderer>().size = new Vector2(0.2f, 0.1f);
        missilePrefab.AddComponent<Rigidbody2D>();
        missilePrefab.AddComponent<CircleCollider2D>().radius = 0.1f;
        var missile = missilePrefab.AddComponent<MissileScript>();
        missile.MessileParticle = trail;
        missile.FireExplosionParticle = explosion;
        // The trail and explosion particles lie outside the missile's hierarchy, so Instantiate
        // does not remap them, and every copy keeps pointing at these same particle objects.
        SceneManager.MakePrefab(missilePrefab);

        GameObject enemyPrefab = MakeSprite("EnemySubMarine", "EnemySubMarine");
        enemyPrefab.AddComponent<CircleCollider2D>().radius = 0.3f;
        var enemy = enemyPrefab.AddComponent<EnemySubMarineScript>();
        // The container is a child, so each enemy copy's field is remapped to that copy's own
        // container.
        enemy.MissilesContainer = MakeChild(enemyPrefab, "MissilesContainer", 0.5f, 0);
        MakeChild(enemyPrefab, "MissilesNumberPosition", 0, 0.5f);
        // This text hangs under the enemy rather than under a canvas, so CanvasOf finds no canvas
        // for it and Show never lists it.
        enemy.MissilesNumberText = MakeText(enemyPrefab.transform, "MissilesNumberText", "");
        SceneManager.MakePrefab(enemyPrefab);

        Canvas mainCanvas = MakeCanvas("MainCanvas", true);
        GameObject leftRightControler = MakeSprite("LeftRightControler"), shootControler = MakeSprite("ShootControler");
        GameObject playerObject = MakeSprite("Player", "Player");
        // Enemies aim 1.5 beside the player, which never moves: at a radius of 0.5 no missile could reach it.
        // At 0.6 a few do, and the launch point at (0.7, 0) stays outside.
        playerObject.AddComponent<CircleCollider2D>().radius = 0.6f;
        // The LineRenderer is added before PlayerScript, so it already exists when PlayerScript's
        // Awake runs inside AddComponent.
        LineRenderer aimingLine = playerObject.AddComponent<LineRenderer>();
        var player = playerObject.AddComponent<PlayerScript>();
        // The player is unrotated while it is built, so these offsets lie along its local x and y
        // axes. ParticlesStart sits behind the player and LaunchPoint sits ahead of it along its
        // right axis.
        MakeChild(playerObject, "ParticlesStart", -0.6f, 0);
        player.MissilesNumberPosition = MakeChild(playerObject, "MissilesNumberPosition", 0, 0.7f);
        MakeChild(playerObject, "LaunchPoint", 0.7f, 0);
        player.ProtectionsNumberPosition = MakeChild(playerObject, "ProtectionsNumberPosition", 0, -0.7f);
        player.MaxSpeed = 3;
        player.Acceleration = 0.2f;
        player.MessilePrefab = missilePrefab;
        player.LeftRightControler = leftRightControler;
        player.MissilesNumberText = MakeText(mainCanvas, "MissilesNumberText", "");
        player.ProtectionsText = MakeText(mainCanvas, "ProtectionsText", "");
        player.MissileStateText = MakeText(mainCanvas, "MissileStateText", "Missile ready");
        player.OneC = new Sprite("OneC");
        player.TwoC = new Sprite("TwoC");
        player.ThreeC = new Sprite("ThreeC");
        player.PlayerHealth = MakeImage(mainCanvas, "PlayerHealth", player.ThreeC);
        player.RedLazer = new Material("RedLazer");
        player.GreenLazer = new Material("GreenLazer");
        // The aiming line starts with RedLazer, which Show prints as "aiming line RedLazer" while
        // the line is enabled.
        aimingLine.material = player.RedLazer;
        player.StartMouvingParticle = MakeParticle("StartMouvingParticle", 1);
        player.AcceleratingParticle = MakeParticle("AcceleratingParticle", 1);

        var manager = new GameObject("GameManager").AddComponent<GameManagerScript>();
        // The player is given the manager's GameObject, not the component.
        player.GameManager = manager.gameObject;
        manager.MainCanvas = mainCanvas;
        manager.ScoreText = MakeText(mainCanvas, "ScoreText", "");
        manager.BestScoreText = MakeText(mainCanvas, "BestScoreText", "");
        manager.MoneyText = MakeText(mainCanvas, "MoneyText", "");
        manager.MoneyPlusPlusText = MakeText(mainCanvas, "MoneyPlusPlusText", "");
        manager.NewLevelText = MakeText(mainCanvas, "NewLevelText", "New level");
        manager.WinnerText = MakeText(mainCanvas, "WinnerText", "You win!");
        // A chained assignment: both texts exist but start hidden.
        manager.NewLevelText.enabled = manager.WinnerText.enabled = false;
        // The same Text object is shared with the player, so both scripts write to one label.
        manager.Protections = player.ProtectionsText;
        manager.OneStar = MakeImage(mainCanvas, "OneStar", new Sprite("OneStar"));
        manager.TwoStars = MakeImage(mainCanvas, "TwoStars", new Sprite("TwoStars"));
        manager.ThreeStars = MakeImage(mainCanvas, "ThreeStars", new Sprite("ThreeStars"));
        manager.FourStars = MakeImage(mainCanvas, "FourStars", new Sprite("FourStars"));
        manager.FiveStars = MakeImage(mainCanvas, "FiveStars", new Sprite("FiveStars"));
        manager.SixStars = MakeImage(mainCanvas, "SixStars", new Sprite("SixStars"));
        // This image has no sprite, so Show prints it as "NewLevelStars <>".
        manager.NewLevelStars = MakeImage(mainCanvas, "NewLevelStars", null);
        manager.GameOverCanvas = MakeCanvas("GameOverCanvas", false);
        manager.GameOverScoreText = MakeText(manager.GameOverCanvas, "GameOverScoreText", "");
        manager.GameOverBestScoreText = MakeText(manager.GameOverCanvas, "GameOverBestScoreText", "");
        manager.GameOverRemarqueText = MakeText(manager.GameOverCanvas, "GameOverRemarqueText", "");
        MakeButton(manager.GameOverCanvas, "Replay", manager.Replay);
        // Two buttons are named Menu. FindButton takes the one on an enabled canvas, and the first
        // in scene order when both canvases are enabled.
        MakeButton(manager.GameOverCanvas, "Menu", manager.TopMenu);
        manager.PauseCanvas = MakeCanvas("PauseCanvas", false);
        MakeButton(manager.PauseCanvas, "Resume", manager.ResumeGame);
        MakeButton(manager.PauseCanvas, "Menu", manager.TopMenu);
        manager.Player = playerObject;
        manager.LeftRightControler = leftRightControler;
        manager.ShootControler = shootControler;
        manager.Ocean = ocean;
        manager.MissilePrefab = missilePrefab;
        manager.EnemySubMarinePrefab = enemyPrefab;
        manager.FireExplosionParticle = explosion;
        manager.FireExplosionParticle2 = MakeParticle("FireExplosionParticle2", 1);
        // Target-typed new() makes each collection empty, with its type taken from the field.
        manager.Missiles = new();
        manager.PlayerMissiles = new();
        manager.Particles = new();
        manager.EnemySubMarines = new();
        manager.TextsToShow = new();
    }

    static void MakeCamera() {
        // With the camera's defaults (size 5, near 0.3, far 1000), its view box runs in z from
        // -9.7 to 990, so sprites at z 0 lie inside it.
        new GameObject("Main Camera", typeof(Camera)).transform.position = new Vector3(0, 0, -10);
    }

    static GameObject MakeSprite(string name, string tag = "Untagged") {
        // The sprite is named after the object, and Show prints that name between the angle
        // brackets.
        var obj = new GameObject(name, typeof(SpriteRenderer)) { tag = tag };
        obj.GetComponent<SpriteRenderer>().sprite = new Sprite(name);
        return obj;
    }

    /// <summary>A child at (x, y) from its parent, which stands at the origin while it is built.</summary>
    static GameObject MakeChild(GameObject parent, string name, float x, float y) {
        var child = new GameObject(name);
        // The position is set while the child is still a root. The parent setter then keeps that
        // world point, which becomes the local offset (x, y) only because the parent sits at the
        // origin unrotated.
        child.transform.position = new Vector3(x, y, 0);
        child.transform.parent = parent.transform;
        return child;
    }

    static GameObject MakeParticle(string name, float duration) {
        var particle = new GameObject(name, typeof(ParticleSystem));
        // IsAlive measures duration from the moment this object was made.
        particle.GetComponent<ParticleSystem>().duration = duration;
        // The object returned is the prefab itself.
        SceneManager.MakePrefab(particle);
        return particle;
    }

    static Canvas MakeCanvas(string name, bool enabled) {
        var canvas = new GameObject(name, typeof(RectTransform), typeof(Canvas)).GetComponent<Canvas>();
        // The canvas covers the whole screen.
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        canvas.enabled = enabled;
        return canvas;
    }

    static T MakeUI<T>(Component parent, string name) where T : Component {
        // Passing RectTransform makes it the object's transform, and Show lists only objects that
        // have one.
        var obj = new GameObject(name, typeof(RectTransform), typeof(T));
        // Putting the object under the canvas is what lets CanvasOf find that canvas.
        obj.transform.parent = parent.transform;
        return obj.GetComponent<T>();
    }

    static Text MakeText(Component parent, string name, string text) {
        Text label = MakeUI<Text>(parent, name);
        label.text = text;
        return label;
    }

    static Image MakeImage(Component parent, string name, Sprite sprite) {
        Image image = MakeUI<Image>(parent, name);
        image.sprite = sprite;
        return image;
    }

    static Button MakeButton(Component parent, string name, Action onClick) {
        Button button = MakeUI<Button>(parent, name);
        // The click command calls these listeners.
        button.onClick.AddListener(onClick);
        return button;
    }
}
