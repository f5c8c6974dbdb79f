// One short test a job of the game, through the scenes as the example builds them; the engine's state is static,
// so the tests run one at a time.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test drives the static engine through SceneManager.Frame and through its own settings of
/// Input, so whatever a test leaves behind carries into the next one: PlayerPrefs values,
/// Time.timeScale, Time.time, the loaded scene and any objects kept on load. For that reason the
/// tests load a scene first and set the prefs keys they read.
/// </summary>
public class GameTests {
    /// <summary>
    /// Each test process gets its own prefs file in the temp directory, so the Save calls the tests
    /// trigger never write the working directory's PlayerPrefs.txt.
    /// </summary>
    static readonly string prefsFile = Path.Combine(Path.GetTempPath(), $"submarine-tests-{Environment.ProcessId}.txt");

    /// <summary>
    /// The stub reads the prefs file into its dictionary on first use and keeps that dictionary
    /// afterwards, so the environment variable has to be set before any test reads or writes a key.
    /// A static constructor runs before the class is first used.
    /// </summary>
    static GameTests() {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
        Scenes.Register();
    }

    /// <summary>
    /// Each frame is 1/60 s of real time. At timeScale 1, 60 frames add about one second to
    /// Time.time; at timeScale 0 they add nothing.
    /// </summary>
    static void Frames(int count) {
        for (int i = 0; i < count; i++) {
            SceneManager.Frame(1 / 60f);
        }
    }

    /// <summary>
    /// The stub keeps whatever array was last assigned, so the touch would be seen on every later
    /// frame if it were not cleared. The touch stays for the given number of frames, for example 10
    /// frames for a held turn.
    /// </summary>
    static void Touch(float x, float y, TouchPhase phase, int frames = 1) {
        Input.touches = new[] { new Touch { position = new Vector2(x, y), phase = phase } };
        Frames(frames);
        Input.touches = new Touch[0];
    }

    /// <summary>
    /// GetKeyDown and GetKey both read keysDown, so a key left in the array would count as pressed
    /// on every later frame.
    /// </summary>
    static void Key(KeyCode key) {
        Input.keysDown = new[] { key };
        Frames(1);
        Input.keysDown = new KeyCode[0];
    }

    /// <summary>
    /// The listeners run outside any frame. If one calls LoadScene, the scene is built and its
    /// Starts run at the end of the first frame; the second frame then gives its behaviours an
    /// Update.
    /// </summary>
    static void Click(string button) {
        Program.FindButton(button).onClick.Invoke();
        Frames(2);
    }

    /// <summary>
    /// timeScale is reset first because a paused test can leave it at 0, where deltaTime is 0 and
    /// no Invoke ever comes due.
    /// </summary>
    static void Load(string scene) {
        Time.timeScale = 1;
        SceneManager.LoadScene(scene);
        Frames(2);
    }

    /// <summary>
    /// Only the GameMode key is set here, the same key the menu test checks after each mission
    /// button. The tests then expect Manager.GameMode to match it.
    /// </summary>
    static GameManagerScript Level1(int mode) {
        PlayerPrefs.SetInt("GameMode", mode);
        Load("Level1");
        return Manager;
    }

    /// <summary>
    /// These look objects up again on every use, so after a reload they return the new scene's
    /// objects, which the NotSame assert in the replay test depends on.
    /// </summary>
    static GameManagerScript Manager => GameObject.Find("GameManager").GetComponent<GameManagerScript>();
    static PlayerScript Player => GameObject.Find("Player").GetComponent<PlayerScript>();
    static T Named<T>(string name) where T : class => GameObject.Find(name).GetComponent<T>();
    /// <summary>
    /// An object counts as gone only after the Destroy pass at the end of a frame has taken it out
    /// of the scene's list.
    /// </summary>
    static bool InScene(GameObject obj) => SceneManager.Objects.Contains(obj);

    /// <summary>Moves the enemies off the edges, where they stop firing, and keeps one in front of the player.</summary>
    static GameObject ClearEdges(GameManagerScript manager) {
        for (int i = 0; i < manager.EnemySubMarines.Count; i++) {
            manager.EnemySubMarines[i].transform.position = new Vector3(i, 100, 0);
        }
        // The tests fire along the player's facing and expect this enemy to be struck. The aiming
        // test moves it to (3, 3) to take it off the ray.
        manager.EnemySubMarines[0].transform.position = new Vector3(3, 0, 0);
        return manager.EnemySubMarines[0];
    }

    static GameObject WaitForEnemyMissile(GameManagerScript manager) {
        // 600 frames is ten seconds of game time at timeScale 1; the bound keeps the loop from
        // running forever if no missile comes.
        for (int i = 0; i < 600 && manager.Missiles.Count == 0; i++) {
            Frames(1);
        }
        return manager.Missiles[0];
    }

    static void HitPlayer(GameManagerScript manager) {
        GameObject missile = WaitForEnemyMissile(manager);
        // Physics2D.Step moves each body by velocity × deltaTime before it tests overlap, so the
        // missile is stopped to keep it on the player. It also has the Rigidbody2D that a pair
        // needs before OnCollisionEnter2D is sent.
        missile.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        missile.transform.position = manager.Player.transform.position;
        Frames(1);
    }

    /// <summary>
    /// A single Began touch at (1000, 360) on the 1280 × 720 screen, right of centre, which the
    /// tests count as a shot.
    /// </summary>
    static void Fire() => Touch(1000, 360, TouchPhase.Began);

    [Fact]
    public void MenuStartsEachMissionInItsMode() {
        // Mission buttons and canvas names are matched by index to modes 1 to 3.
        string[] missions = { "Survival", "DestroyAll", "InfiniteWar" };
        string[] canvases = { "FirstMissionCanvas", "SecondMisssionCanvas", "InfiniteWarCanvas" };
        // The value is stored first so the later DestroyAll start from the menu can be expected to
        // show it in BestScoreText.
        PlayerPrefs.SetInt("BestScoreSecondMission", 7);
        for (int mode = 1; mode <= 3; mode++) {
            Load("MainScene");
            Click(missions[mode - 1]);
            Assert.Equal(mode, PlayerPrefs.GetInt("GameMode"));
            Assert.False(Named<Canvas>("FirstCanvas").enabled);
            Assert.True(Named<Canvas>(canvases[mode - 1]).enabled);
            Click("Start");
            Assert.Equal("Level1", Application.loadedLevelName);
            Assert.Equal(mode, Manager.GameMode);
        }
        Load("MainScene");
        Click("DestroyAll");
        Click("Start");
        Assert.Equal(3, Manager.Level);
        Assert.True(Manager.ThreeStars.enabled);
        Assert.Equal("Best score: 7.", Manager.BestScoreText.text);

        Load("MainScene");
        Click("Controls");
        Assert.True(Named<Canvas>("ControlsCanvas").enabled);
        Assert.False(Named<Canvas>("FirstCanvas").enabled);
        // quitRequested has a private setter and nothing shown resets it, so it stays raised for
        // the rest of the test process.
        Load("MainScene");
        Click("Quit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void LevelButtonStartsSurvival() {
        // Mode 3 is stored first so that a result of 1 below shows the Level4 button chose the
        // mode itself.
        PlayerPrefs.SetInt("GameMode", 3);
        Load("MainScene");
        Click("Levels");
        Assert.True(Named<Canvas>("InfiniteEnnemiesCanvas").enabled);
        Click("Level4");
        Assert.Equal(1, Manager.GameMode);
        Assert.Equal("04:59", Manager.ScoreText.text);
        Assert.False(Player.GetComponent<LineRenderer>().enabled);
        Assert.False(Player.MissileStateText.enabled);
        Fire();
        Assert.Empty(Manager.PlayerMissiles);
    }

    [Fact]
    public void OneMusicAcrossScenes() {
        Load("MainScene");
        Level1(3);
        Load("MainScene");
        Assert.Single(SceneManager.Objects, o => o.name == "Music");
    }

    [Fact]
    public void EnemiesOnTheFourEdgesFacingThePlayer() {
        GameManagerScript manager = Level1(2);
        var enemies = manager.EnemySubMarines;
        // The four edges hold 7 + 7 + 8 + 8 = 30 enemies. The top and bottom counts exclude |x| ==
        // width, so any corner is counted only in a side column.
        float width = manager.CameraWidth, height = Camera.main.orthographicSize;
        Assert.Equal(30, enemies.Count);
        Assert.Equal(7, enemies.Count(e => e.transform.position.x == -width));
        Assert.Equal(7, enemies.Count(e => e.transform.position.x == width));
        Assert.Equal(8, enemies.Count(e => e.transform.position.y == -height && Math.Abs(e.transform.position.x) != width));
        Assert.Equal(8, enemies.Count(e => e.transform.position.y == height && Math.Abs(e.transform.position.x) != width));
        foreach (GameObject enemy in enemies) {
            // Every ordered pair is checked, 30 × 29 comparisons, with a minimum spacing of 0.7.
            Assert.All(enemies.Where(other => other != enemy), other => Assert.True(Vector3.Distance(enemy.transform.position, other.transform.position) >= 0.7f));
            Vector2 toPlayer = ((Vector2)(manager.Player.transform.position - enemy.transform.position)).normalized;
            // A dot product above 0.999 means the enemy's right axis is within about 2.6° of the
            // direction to the player.
            Assert.True(Vector2.Dot(enemy.transform.right, toPlayer) > 0.999f);
        }
        // Both controls lie beyond half the view's width and below half its height, one on the
        // lower left and one on the lower right.
        Assert.True(manager.LeftRightControler.transform.position.x < -width / 2 && manager.LeftRightControler.transform.position.y < -height / 2);
        Assert.True(manager.ShootControler.transform.position.x > width / 2 && manager.ShootControler.transform.position.y < -height / 2);
    }

    [Fact]
    public void EnemyFiresBesideThePlayer() {
        GameManagerScript manager = Level1(3);
        GameObject missile = WaitForEnemyMissile(manager);
        Frames(1);
        var script = missile.GetComponent<MissileScript>();
        // A precision of 3 rounds both values to three decimals, so the target must lie 1.5 units
        // from the player.
        Assert.Equal(1.5f, Vector2.Distance(script.MissileTarget, manager.Player.transform.position), 3);
        Vector2 flight = missile.GetComponent<Rigidbody2D>().velocity.normalized;
        Assert.True(Vector2.Dot(flight, (script.MissileTarget - (Vector2)script.StartPosition).normalized) > 0.999f);
        // Single fails unless exactly one enemy has 9 missiles left.
        EnemySubMarineScript enemy = manager.EnemySubMarines.Select(e => e.GetComponent<EnemySubMarineScript>()).Single(e => e.MissilesNumber == 9);
        Assert.Equal("+9", enemy.MissilesNumberText.text);
    }

    [Fact]
    public void DodgedMissilesAreRemovedAndCounted() {
        GameManagerScript manager = Level1(3);
        int money = manager.Money;
        GameObject missile = WaitForEnemyMissile(manager);
        var script = missile.GetComponent<MissileScript>();
        Vector2 direction = (script.MissileTarget - (Vector2)script.StartPosition).normalized;
        // The missile is put 2.1 units past its target along its flight line. The test expects it
        // to be removed and counted as dodged, with 100 added to money and points.
        missile.transform.position = script.MissileTarget + direction * 2.1f;
        Frames(2);
        Assert.False(InScene(missile));
        Assert.Empty(manager.Missiles);
        Assert.Equal(1, manager.AttackEsquived);
        Assert.Equal(money + 100, manager.Money);
        Assert.Equal(100, manager.Points);
        Assert.Equal("+100", manager.MoneyPlusPlusText.text);
        Assert.True(manager.MoneyPlusPlusText.enabled);

        missile = WaitForEnemyMissile(manager);
        script = missile.GetComponent<MissileScript>();
        // This missile is put 1.5 units behind its start. It is expected to be removed and
        // counted, but money stays at the earlier +100.
        missile.transform.position = script.StartPosition - (Vector3)(script.MissileTarget - (Vector2)script.StartPosition).normalized * 1.5f;
        Frames(2);
        Assert.False(InScene(missile));
        Assert.Equal(2, manager.AttackEsquived);
        Assert.Equal(money + 100, manager.Money);
    }

    [Fact]
    public void FiringWaitsTwoSeconds() {
        GameManagerScript manager = Level1(2);
        ClearEdges(manager);
        PlayerScript player = Player;
        Fire();
        // Assert.Single returns the only element and fails on zero or several.
        GameObject missile = Assert.Single(manager.PlayerMissiles);
        // The missile's velocity is compared with the facing of the player's third child.
        Assert.True(Vector2.Dot(missile.GetComponent<Rigidbody2D>().velocity.normalized, player.transform.GetChild(2).right) > 0.999f);
        Assert.False(player.GetComponent<LineRenderer>().enabled);
        Assert.False(player.MissileStateText.enabled);
        // One second after the first shot, the second Fire must not spend a missile, so
        // MissilesNumber is still 9.
        Frames(60);
        Fire();
        Assert.Equal(9, player.MissilesNumber);
        // 61 more frames put the third Fire a little over two seconds after the first one; by then
        // the line and the text are back, and the shot counts, giving 8.
        Frames(61);
        Assert.True(player.GetComponent<LineRenderer>().enabled);
        Assert.True(player.MissileStateText.enabled);
        Fire();
        Assert.Equal(8, player.MissilesNumber);
    }

    /// <summary>
    /// The heading is the angle of transform.right in degrees, so a larger value means the hull has
    /// turned counterclockwise.
    /// </summary>
    static float Heading => Mathf.Atan2(Player.transform.right.y, Player.transform.right.x) * Mathf.Rad2Deg;

    [Fact]
    public void TouchesLeftAndRightOfTheControlTurnTheHull() {
        Level1(1);
        // x = 100 and x = 400 both lie left of the screen's centre. The test expects the first to
        // raise the heading by more than 5° and the second to lower it again.
        Touch(100, 300, TouchPhase.Stationary, 10);
        float turnedLeft = Heading;
        Assert.True(turnedLeft > 5);
        Touch(400, 300, TouchPhase.Stationary, 10);
        Assert.True(Heading < turnedLeft - 5);
        Touch(400, 300, TouchPhase.Stationary, 10);
        Assert.True(Player.Speed > 1);
        // The ending touch stops the turn; its own frame then starts the next one from rest.
        Touch(400, 300, TouchPhase.Ended);
        Assert.Equal(Player.Acceleration, Player.Speed);
    }

    [Fact]
    public void AimingLineShowsWhetherTheRayMeetsATarget() {
        GameManagerScript manager = Level1(3);
        GameObject target = ClearEdges(manager);
        Touch(1000, 300, TouchPhase.Stationary);
        // The material's name tells whether the aiming ray meets a target.
        Assert.Equal("GreenLazer", Player.GetComponent<LineRenderer>().material.name);
        target.transform.position = new Vector3(3, 3, 0);
        Touch(1000, 300, TouchPhase.Stationary);
        Assert.Equal("RedLazer", Player.GetComponent<LineRenderer>().material.name);
    }

    static void SinkEnemyInFront(GameObject enemy) {
        Fire();
        // The loop waits up to 120 frames, about two seconds, for the enemy to leave the scene.
        for (int i = 0; i < 120 && InScene(enemy); i++) {
            Frames(1);
        }
    }

    [Fact]
    public void PlayerMissileSinksAnEnemy() {
        GameManagerScript manager = Level1(2);
        GameObject enemy = ClearEdges(manager);
        Text label = enemy.GetComponent<EnemySubMarineScript>().MissilesNumberText;
        int money = manager.Money;
        SinkEnemyInFront(enemy);
        Assert.False(InScene(enemy));
        // The label's object still exists, but its Text component is expected to have been
        // destroyed with the enemy.
        Assert.Null(label.gameObject.GetComponent<Text>());
        Assert.Equal(29, manager.EnemySubMarines.Count);
        Assert.Empty(manager.PlayerMissiles);
        Assert.Equal(1, manager.EnemyDestroied);
        Assert.Equal(money + 3000, manager.Money);
        Assert.Equal("1 ennemis éliminés.", manager.ScoreText.text);

        manager = Level1(3);
        SinkEnemyInFront(ClearEdges(manager));
        // In mode 3 the enemy count is expected to stay at 30 after a sinking.
        Assert.Equal(30, manager.EnemySubMarines.Count);

        manager = Level1(2);
        enemy = ClearEdges(manager);
        // ToList takes a copy because destroying enemies shrinks EnemySubMarines, as the count of
        // 29 above shows.
        foreach (GameObject other in manager.EnemySubMarines.Skip(1).ToList()) {
            manager.DestroyEnemy(other);
        }
        SinkEnemyInFront(enemy);
        Assert.True(manager.IsGameOver);
        Assert.True(manager.GameOverCanvas.enabled);
    }

    [Fact]
    public void CollidingMissilesAreBothRemoved() {
        GameManagerScript manager = Level1(3);
        GameObject enemyMissile = WaitForEnemyMissile(manager);
        int money = manager.Money;
        Fire();
        GameObject playerMissile = manager.PlayerMissiles[0];
        playerMissile.transform.position = enemyMissile.transform.position;
        Frames(2);
        Assert.False(InScene(enemyMissile));
        Assert.False(InScene(playerMissile));
        Assert.Empty(manager.PlayerMissiles);
        Assert.DoesNotContain(enemyMissile, manager.Missiles);
        Assert.Equal(1, manager.AttackEsquived);
        Assert.Equal(money + 100, manager.Money);
    }

    [Fact]
    public void HitsUseProtectionsThenSinkThePlayer() {
        GameManagerScript manager = Level1(3);
        PlayerScript player = Player;
        // Each hit is expected to use one protection: the bar shows 0.7 then 0.4 and is then
        // hidden. Only the fourth hit sinks the player and ends the game.
        HitPlayer(manager);
        Assert.Equal(2, player.Protections);
        Assert.Equal("TwoC", player.PlayerHealth.sprite.name);
        Assert.Equal(0.7f, player.PlayerHealth.transform.localScale.x);
        HitPlayer(manager);
        Assert.Equal("OneC", player.PlayerHealth.sprite.name);
        Assert.Equal(0.4f, player.PlayerHealth.transform.localScale.x);
        HitPlayer(manager);
        Assert.False(player.PlayerHealth.enabled);
        Assert.False(manager.IsGameOver);
        HitPlayer(manager);
        Assert.False(InScene(player.gameObject));
        Assert.True(manager.IsGameOver);
        Assert.True(manager.GameOverCanvas.enabled);
    }

    /// <summary>The survival clock is real time: sets it on to elapsed.</summary>
    static void SetSurvivalClock(GameManagerScript manager, TimeSpan elapsed) {
        // The private field holds ticks, so a value of 150 s becomes 150 × Stopwatch.Frequency.
        // GetField returns null if the runtime has no field of that name, and the call then fails.
        typeof(Stopwatch).GetField("_elapsed", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(manager.StartTime, (long)(elapsed.TotalSeconds * Stopwatch.Frequency));
    }

    static GameManagerScript SinkPlayer(int mode, Action<GameManagerScript> before = null) {
        GameManagerScript manager = Level1(mode);
        before?.Invoke(manager);
        // The before action runs on the fresh level first; with no protections left, one hit sinks
        // the player.
        manager.Player.GetComponent<PlayerScript>().Protections = 0;
        HitPlayer(manager);
        Assert.True(manager.GameOverCanvas.enabled);
        return manager;
    }

    [Fact]
    public void GameOverShowsEachModesScoreAndKeepsTheBest() {
        // The stored best is 2:0. A run sunk at once is worse, so the first game over still shows
        // 2:0; the 2:30 run then replaces it and stores 30 seconds.
        PlayerPrefs.SetInt("BestScoreFirstMissionMinutes", 2);
        PlayerPrefs.SetInt("BestScoreFirstMissionSeconds", 0);
        GameManagerScript manager = SinkPlayer(1);
        Assert.Equal("Concentrez-vous !", manager.GameOverRemarqueText.text);
        Assert.Equal("Meilleur score : 2:0.", manager.GameOverBestScoreText.text);
        manager = SinkPlayer(1, m => SetSurvivalClock(m, new TimeSpan(0, 2, 30)));
        Assert.Equal("2:30.", manager.GameOverScoreText.text);
        Assert.Equal("Meilleur score : 2:30.", manager.GameOverBestScoreText.text);
        Assert.Equal(30, PlayerPrefs.GetInt("BestScoreFirstMissionSeconds"));

        PlayerPrefs.SetInt("BestScoreSecondMission", 5);
        manager = SinkPlayer(2);
        Assert.Equal("0 ennemis éliminés.", manager.GameOverScoreText.text);
        Assert.Equal("Meilleur score : 5.", manager.GameOverBestScoreText.text);

        PlayerPrefs.SetInt("BestScoreThirdMission", 400);
        // 500 beats the stored 400 and is saved as the new best. The next run's 100 only shows as
        // its score, with 500 as the best.
        manager = SinkPlayer(3, m => m.Points = 500);
        Assert.Equal("New record!", manager.GameOverScoreText.text);
        Assert.Equal(500, PlayerPrefs.GetInt("BestScoreThirdMission"));
        manager = SinkPlayer(3, m => m.Points = 100);
        Assert.Equal("100 points.", manager.GameOverScoreText.text);
        Assert.Equal("Best score : 500.", manager.GameOverBestScoreText.text);
    }

    [Fact]
    public void SurvivalBackupSinksTheEnemiesAfterFiveMinutes() {
        // The best minutes are set to 0 so a five-minute run is stored as the new best.
        PlayerPrefs.SetInt("BestScoreFirstMissionMinutes", 0);
        GameManagerScript manager = Level1(1);
        SetSurvivalClock(manager, TimeSpan.FromMinutes(5));
        // 4000 frames is about 67 seconds of game time.
        for (int i = 0; i < 4000 && !manager.IsGameOver; i++) {
            Frames(1);
        }
        Assert.Empty(manager.EnemySubMarines);
        Assert.True(manager.IsGameOver);
        Assert.Equal("Vous l'avez fait ! Respect !", manager.GameOverScoreText.text);
        Assert.Equal(5, PlayerPrefs.GetInt("BestScoreFirstMissionMinutes"));
    }

    [Fact]
    public void EndlessLevelFollowsTheDodgedMissiles() {
        GameManagerScript manager = Level1(3);
        ClearEdges(manager);
        (int dodged, int level)[] steps = { (10, 1), (11, 2), (20, 2), (21, 3), (35, 3), (36, 4), (51, 5), (76, 6) };
        // The expected level rises past 10, 20, 35, 50 and 75 dodged missiles; for example 11
        // gives level 2 and 36 gives level 4.
        foreach (var (dodged, level) in steps) {
            manager.AttackEsquived = dodged;
            Frames(1);
            Assert.Equal(level, manager.Level);
        }
        Assert.Equal(6, Player.MaxSpeed);
        Assert.Equal(0.6f, Player.Acceleration, 4);
    }

    [Fact]
    public void PauseFreezesTheGame() {
        GameManagerScript manager = Level1(3);
        // Escape pauses the game. During the 10 paused frames no enemy missile may appear, and
        // Return then resumes.
        Key(KeyCode.Escape);
        Frames(10);
        Assert.Empty(manager.Missiles);
        Key(KeyCode.Return);
        GameObject missile = WaitForEnemyMissile(manager);
        Key(KeyCode.Escape);
        Assert.Equal(0, Time.timeScale);
        Assert.True(manager.PauseCanvas.enabled);
        Vector3 position = missile.transform.position;
        Fire();
        Frames(10);
        // At timeScale 0, deltaTime is 0, so Step moves the missile by velocity × 0 and its
        // position stays exactly equal.
        Assert.Equal(position, missile.transform.position);
        Assert.Empty(manager.PlayerMissiles);
        Key(KeyCode.Return);
        Assert.Equal(1, Time.timeScale);
        Assert.False(manager.PauseCanvas.enabled);
        Key(KeyCode.Escape);
        Click("Resume");
        Assert.Equal(1, Time.timeScale);
        Fire();
        Assert.Single(manager.PlayerMissiles);
    }

    [Fact]
    public void ReplayKeepsTheMoneyAndMenuSavesIt() {
        GameManagerScript manager = SinkPlayer(3, m => m.AddMoney(300));
        int money = manager.Money;
        Click("Replay");
        Assert.NotSame(manager, Manager);
        Assert.Equal(money, Manager.Money);
        Assert.False(Manager.IsGameOver);
        Assert.Equal(30, Manager.EnemySubMarines.Count);
        Key(KeyCode.Escape);
        Click("Menu");
        Assert.Equal("MainScene", Application.loadedLevelName);
        // Save writes one key=value line per key, so the saved money shows up as a whole line of
        // the prefs file.
        Assert.Contains($"PlayerMoney={money}", File.ReadAllLines(prefsFile));
    }

    [Fact]
    public void ParticlesAreRemovedWhenTheyEnd() {
        Level1(1);
        Touch(100, 300, TouchPhase.Stationary);
        // The particle is expected to exist after about half a second and to be gone, from the
        // scene and from Particles, after about 1.2 seconds.
        Frames(30);
        Assert.Contains(SceneManager.Objects, o => o.name == "AcceleratingParticle(Clone)");
        Frames(40);
        Assert.DoesNotContain(SceneManager.Objects, o => o.name == "AcceleratingParticle(Clone)");
        Assert.DoesNotContain(Manager.Particles, o => o.name == "AcceleratingParticle(Clone)");
    }

    static bool DoubleTap(params Touch[] touches) {
        Input.touches = touches;
        // IsDoubleTap is called directly, outside any frame, with exactly the given touches.
        bool result = Player.IsDoubleTap();
        Input.touches = new Touch[0];
        return result;
    }

    [Fact]
    public void DoubleTapIsASingleQuickUnmovedTouch() {
        Level1(3);
        // The one Began touch with deltaTime 0.3 is expected to pass. Each variant changes one
        // field, or adds a second touch, and is expected to fail.
        var tap = new Touch { phase = TouchPhase.Began, deltaTime = 0.3f };
        Assert.True(DoubleTap(tap));
        Assert.False(DoubleTap(tap, tap));
        Assert.False(DoubleTap(tap with { deltaTime = 1.2f }));
        Assert.False(DoubleTap(tap with { deltaTime = 0 }));
        Assert.False(DoubleTap(tap with { deltaPosition = new Vector2(0, 1) }));
        Assert.False(DoubleTap(tap with { phase = TouchPhase.Moved }));
    }
}
