/*
 * Plays Level1 through Program's text commands and mouse calls and checks the outcome with xUnit:
 * cells of the player and enemies, tile colours, label text, screens, panels, lasers, projectiles
 * and the floor. Each test starts with Begin, which calls Program.Start and captures the enemies,
 * then feeds lines through Play, which fails on any command Run rejects. Cells are written
 * "column,row" by adding 4 to the rounded world x, undoing the offset MakeEnemy applies. The
 * engine state is static and shared, so the assembly attribute turns off parallel test runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // Level1 as example/ builds it: enemies A (7,3), B (5,3) and the moving C (2,5); the weapon at (4,1), the exit at (8,0).
    Enemy[] enemies;

    void Begin(params string[] lines)
    {
        Program.Start();
        enemies = Object.FindObjectsOfType<Enemy>();
        Play(lines);
    }

    static void Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            // The command text is the failure message, so a rejected line names itself.
            Assert.True(Program.Run(line), line);
        }
    }

    static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    static string Cell(Component c)
    {
        return Mathf.RoundToInt(c.transform.position.x) + 4 + "," + Mathf.RoundToInt(c.transform.position.z);
    }

    static Color TileColor(int x, int y)
    {
        return Find<GridManager>().GetTile(x, y).GetComponent<MeshRenderer>().material.color;
    }

    static UI_Screen ShownScreen()
    {
        // Array.Find gives the first active screen, or null when none is shown.
        return System.Array.Find(UIScreenManager.Instance().Screens, s => s.gameObject.activeSelf);
    }

    [Fact]
    public void OneKeyMovesThePlayerUpOneTile()
    {
        Begin("w");
        // One w from the start cell (4,0) reaches (4,1).
        Assert.Equal("4,1", Cell(Find<PlayerMovement>()));
    }

    [Fact]
    public void BoardIsACheckerboardWithTheStairsAtTheTopCentre()
    {
        Begin("wait 0.1");
        GridManager grid = Find<GridManager>();
        for (int x = 0; x < 9; x++)
        {
            for (int y = 0; y < 7; y++)
            {
                // At the right edge both sides are false, so only pairs inside the board are
                // compared, and each such horizontal or vertical neighbour must differ in colour.
                Assert.Equal(x < 8, x < 8 && !TileColor(x, y).Equals(TileColor(x + 1, y)));
                Assert.Equal(y < 6, y < 6 && !TileColor(x, y).Equals(TileColor(x, y + 1)));
            }
        }
        Assert.Equal("Level2", grid.GetTile(4, 6).GetComponent<EndStairs>().LevelToLoad);
        Assert.Equal("Free tiles: 59", Find<Text>().text);
        // CheckTile is expected to be true just off each of the four edges and on B's cell (5,3),
        // and false on the free cell (0,1).
        Assert.True(grid.CheckTile(-1, 0) && grid.CheckTile(9, 0) && grid.CheckTile(0, 7) && grid.CheckTile(0, -1));
        Assert.True(grid.CheckTile(5, 3));
        Assert.False(grid.CheckTile(0, 1));
    }

    [Fact]
    public void EvenGridHeightStillAlternatesAlongEachRow()
    {
        Begin();
        // GridHeight is changed after Start's frames but before any wait; row 5 must still differ
        // from row 4, and row 0 must alternate along x.
        Find<GridManager>().GridHeight = 6;
        Play("wait 0.1");
        for (int x = 0; x < 8; x++)
        {
            Assert.NotEqual(TileColor(x, 0), TileColor(x + 1, 0));
            Assert.NotEqual(TileColor(x, 5), TileColor(x, 4));
        }
    }

    [Fact]
    public void KeysStepOneTileButNotOffTheBoardNorOntoAnEnemy()
    {
        // From (4,0), w and d reach (5,1); a, s, s give (4,1), (4,0), then no move, as row -1 is
        // off the board; three w reach (4,3) and d is refused because B stands on (5,3).
        Begin("w", "d");
        PlayerMovement player = Find<PlayerMovement>();
        Assert.Equal("5,1", Cell(player));
        Play("a", "s", "s");
        Assert.Equal("4,0", Cell(player));
        Play("w", "w", "w", "d");
        Assert.Equal("4,3", Cell(player));
    }

    [Fact]
    public void KeysWithinKeyDelayMakeOneStep()
    {
        Begin();
        // Two key-ups in back-to-back frames, with no wait between, must give only one step.
        Input.keyUp = KeyCode.W;
        Engine.Frame();
        Input.keyUp = KeyCode.W;
        Engine.Frame();
        Play("wait 0.5");
        Assert.Equal("4,1", Cell(Find<PlayerMovement>()));
    }

    [Fact]
    public void SwipesStepUpRightAndDiagonallyAndTurnTheSpriteGreenWhileHeld()
    {
        Begin("wait 0.1");
        PlayerMovement player = Find<PlayerMovement>();
        // A press at (400, 300) turns the sprite green and the release 100 pixels higher turns it
        // black and steps up; then a right drag gives (5,1), a drag up and right (6,2), and a
        // 20-pixel drag no step.
        Program.Mouse(true, 400, 300);
        Assert.Equal(Color.green, player.GetComponent<SpriteRenderer>().color);
        Program.Mouse(false, 400, 400);
        Assert.Equal(Color.black, player.GetComponent<SpriteRenderer>().color);
        Assert.Equal("4,1", Cell(player));
        Play("wait 2", "drag 400 300 500 300", "wait 2", "drag 400 300 500 400");
        Assert.Equal("6,2", Cell(player));
        Play("wait 2", "drag 400 300 420 300");
        Assert.Equal("6,2", Cell(player));
    }

    [Fact]
    public void RowsCollapseFromTheBottomAndTakeThePlayerAndEnemiesOnThem()
    {
        // The path ends on (0,3); after 31 seconds the bottom row is gone and the label drops from
        // 59 to 50 free tiles, nine fewer, one row of the 9-wide board.
        Begin("w", "a", "a", "a", "a", "w", "w", "wait 31");
        GridManager grid = Find<GridManager>();
        Assert.True(grid.GetTile(4, 0) == null && grid.GetTile(4, 1) != null);
        Assert.Equal("Free tiles: 50", Find<Text>().text);
        // Another 30 seconds take row 1 while the player on row 3 keeps control; 60 more reach the
        // player's row, ending control, showing the fail panel and removing A and B on row 3 while
        // C on row 5 remains.
        Play("wait 30");
        Assert.True(grid.GetTile(4, 1) == null && grid.GetTile(4, 2) != null);
        Assert.True(Program.HasControl(Find<PlayerMovement>()));
        Play("wait 60");
        Assert.False(Program.HasControl(Find<PlayerMovement>()));
        Assert.True(Find<GameManager>().FailPanel.activeSelf);
        Assert.True(enemies[0] == null && enemies[1] == null && enemies[2] != null);
    }

    [Fact]
    public void EnemiesReachedByTheStripAlertAndTheOthersSleep()
    {
        // One step puts A and B inside the turret strip and leaves C out of it; after 1.5 seconds
        // the alert circle has grown to scale 1.5 and the lasers are on, while C's circle stays at
        // 1 with lasers off.
        Begin("w");
        Assert.True(enemies[0].onScreen && enemies[1].onScreen);
        Assert.False(enemies[2].onScreen);
        Play("wait 1.5");
        Assert.Equal(1.5f, enemies[0].AlertCircle.localScale.x, 3);
        Assert.True(enemies[0].LaserArray[0].activeSelf && enemies[1].LaserArray[0].activeSelf);
        Assert.Equal(1, enemies[2].AlertCircle.localScale.x, 3);
        Assert.False(enemies[2].LaserArray[0].activeSelf);
    }

    [Fact]
    public void LaserThatTouchesThePlayerEndsTheGameAndFiresAProjectileThatStopsAtThePlayer()
    {
        // The path ends on (6,3), world x 2, inside A's leftward laser, which covers world x 0.5
        // to 2.5 on row 3; the projectile stops at x 2.3, the right face of the player's 0.6-wide
        // box.
        Begin("w", "d", "d", "w", "wait 1", "w");
        Enemy a = enemies[0];
        Assert.False(Program.HasControl(Find<PlayerMovement>()));
        Assert.True(Find<GameManager>().FailPanel.activeSelf);
        Assert.Equal(GameState.CurrentGameState.GameOver, ShownScreen().showForState);
        Assert.Same(a.laserSound, a.GetComponent<AudioSource>().lastPlayed);
        Assert.Equal(new Color(1, 0, 0, 1), a.LaserArray[0].GetComponent<SpriteRenderer>().color);
        Assert.Equal(new Vector3(2.3f, 0.6f, 3).ToString(), Find<SimpleProjectile>().transform.position.ToString());
        Play("wait 31");
        // Once the game is over, 31 more seconds leave the bottom row in place.
        Assert.True(Find<GridManager>().GetTile(4, 0) != null);
    }

    [Fact]
    public void MovingTurretStepsAlongXAndItsTileFollows()
    {
        // The player walks to (1,5) while C moves from column 2 to 3 and its new tile becomes
        // blocked, so of the two d steps only the first, to (2,5), is taken.
        Begin("w", "a", "a", "a", "w", "w", "w", "w", "wait 1.5");
        GridManager grid = Find<GridManager>();
        Assert.Equal("3,5", Cell(enemies[2]));
        Assert.True(grid.CheckTile(3, 5));
        Play("d", "d");
        Assert.Equal("2,5", Cell(Find<PlayerMovement>()));
    }

    [Fact]
    public void WeaponPickedUpFiresTheBeamNearestThePointerAndKillsTheEnemyInIt()
    {
        // A 10-pixel drag makes no step and shows no weapon beam; w picks up the weapon at (4,1),
        // two more reach (4,3), and holding at (500, 300) shows beam 1, pointing +x, which on
        // release kills B on (5,3) and spares A.
        Begin("drag 500 300 510 300");
        Weapon weapon = Find<Weapon>();
        Assert.Equal("4,0", Cell(Find<PlayerMovement>()));
        Assert.DoesNotContain(weapon.LaserArray, l => l.gameObject.activeSelf);
        Play("w");
        Assert.True(Find<PlayerMovement>().GetWeaponEquipped());
        Play("w", "w");
        Program.Mouse(true, 500, 300);
        Program.Mouse(true, 500, 300);
        Assert.True(weapon.LaserArray[1].gameObject.activeSelf);
        Assert.False(weapon.LaserArray[0].gameObject.activeSelf || weapon.LaserArray[2].gameObject.activeSelf || weapon.LaserArray[3].gameObject.activeSelf);
        Program.Mouse(false, 500, 300);
        Assert.False(weapon.LaserArray[1].gameObject.activeSelf);
        Assert.True(enemies[1].IsDeadOrDying());
        Assert.False(enemies[0].IsDeadOrDying());
    }

    [Fact]
    public void EnemyKilledByTheWeaponFiresItsLasersAndKillsTheEnemyInItsBeamOnce()
    {
        // From (7,1) with the weapon, a short hold at (400, 400) kills A; A's lasers then kill B,
        // giving two explosions, and the single projectile rests at x 1.4, the right face of B's
        // 0.8-wide box at world x 1.
        Begin("w", "d", "d", "d", "drag 400 400 400 410", "wait 2");
        Assert.True(enemies[0] == null && enemies[1] == null && enemies[2] != null);
        Assert.False(Find<GridManager>().CheckTile(7, 3) || Find<GridManager>().CheckTile(5, 3));
        AutoRotate[] explosions = Object.FindObjectsOfType<AutoRotate>();
        Assert.Equal(2, explosions.Length);
        Vector3 before = explosions[0].transform.forward;
        Play("wait 0.5");
        // The explosion's forward turns over half a second while its up stays world up, a spin
        // about the vertical axis.
        Assert.NotEqual(before.ToString(), explosions[0].transform.forward.ToString());
        Assert.Equal(Vector3.up.ToString(), explosions[0].transform.up.ToString());
        SimpleProjectile shot = Assert.Single(Object.FindObjectsOfType<SimpleProjectile>());
        Assert.Equal(new Vector3(1.4f, 0.6f, 3).ToString(), shot.transform.position.ToString());
    }

    [Fact]
    public void LaserIgnoresAnEnemyThatIsNotOnScreen()
    {
        Begin("w", "d", "wait 1");
        // C is moved to world (1, 5), column 5 row 5, into B's upward laser; the strip never
        // reached C, so it is not on screen, and B's death must spare it.
        enemies[2].transform.position = new Vector3(1, 0.6f, 5);
        Play("wait 0.5", "drag 400 400 400 410", "wait 2");
        Assert.True(enemies[1] == null);
        Assert.True(enemies[2] != null && !enemies[2].IsDeadOrDying());
    }

    [Fact]
    public void BeamsSpareAnEnemyThatHasLeftThem()
    {
        Begin("w", "w", "w");
        // C is placed at column 5 row 5, whose downward laser catches the step to (5,4) and ends
        // the game without C dying.
        enemies[2].transform.position = new Vector3(1, 0.6f, 5);
        Play("wait 1", "w", "d");
        Assert.True(Find<GameManager>().FailPanel.activeSelf);
        Assert.False(enemies[2].IsDeadOrDying());

        // Second case: C is pushed into the held +x beam for one frame and out again before
        // release, which must not kill it.
        Begin("w");
        Program.Mouse(true, 500, 300);
        enemies[2].transform.position = new Vector3(1, 0.6f, 1);
        Program.Mouse(true, 500, 300);
        enemies[2].transform.position = new Vector3(-2, 0.6f, 5);
        Program.Mouse(true, 500, 300);
        Program.Mouse(false, 500, 300);
        Assert.False(enemies[2].IsDeadOrDying());
    }

    [Fact]
    public void StairsLoadTheNextLevelThenWinAndTheExitWins()
    {
        // Five w reach (4,5) and the sixth the stairs at (4,6), loading Level2 with the same
        // GameState and UI object; Level2's stairs, with no next level, then win, and in a fresh
        // Level1 four d steps reach the exit at (8,0) and win.
        Begin("w", "w", "w", "w", "w");
        GameState state = GameState.Instance();
        DontDestroyOnLoad ui = Find<DontDestroyOnLoad>();
        Play("w");
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.Same(state, GameState.Instance());
        Assert.Same(ui, Find<DontDestroyOnLoad>());
        Assert.True(Time.timeSinceLevelLoad < 1);
        Play("w", "w", "w", "w", "w", "w");
        Assert.True(Find<GameManager>().WinPanel.activeSelf);
        Assert.Equal(GameState.CurrentGameState.GameOver, ShownScreen().showForState);
        Begin("d", "d", "d", "d");
        Assert.True(Find<GameManager>().WinPanel.activeSelf);
    }

    [Fact]
    public void PausedStateShowsItsScreenAndStopsTime()
    {
        Begin("wait 0.1");
        Assert.Equal(GameState.CurrentGameState.Intro, ShownScreen().showForState);
        float t = Time.timeSinceLevelLoad;
        // Pausing must freeze Time.timeSinceLevelLoad through a 2-second wait; after Playing, a
        // 1-second wait must advance it by more than 0.9.
        Play("state Paused", "wait 2");
        Assert.Equal(GameState.CurrentGameState.Paused, ShownScreen().showForState);
        Assert.Equal(t, Time.timeSinceLevelLoad);
        Play("state Playing", "wait 1");
        Assert.Equal(GameState.CurrentGameState.Playing, ShownScreen().showForState);
        Assert.True(Time.timeSinceLevelLoad > t + 0.9f);
    }

    [Fact]
    public void LabelWithoutDefaultStringShowsTheBareValue()
    {
        Begin("wait 0.1");
        // With an empty defaultString the label shows the bare count.
        Find<UI_LabelUpdater>().defaultString = "";
        Play("wait 0.1");
        Assert.Equal("59", Find<Text>().text);
    }

    [Fact]
    public void FloorIsACheckerboardOfTurnedPlatesUntilCleared()
    {
        Begin("wait 0.1");
        FloorGenerator floor = Find<FloorGenerator>();
        GameObject[] plates = GameObject.FindGameObjectsWithTag("Floor");
        // 64 plates in rows of 8; plate i is light when i plus its row i / 8 is even, so plate 9,
        // in row 1, is light.
        Assert.Equal(64, plates.Length);
        for (int i = 0; i < plates.Length; i++)
        {
            Assert.Same(floor.transform, plates[i].transform.parent);
            Assert.Equal((i + i / 8) % 2 == 0 ? floor.lightTile.color : floor.darkTile.color, plates[i].GetComponent<MeshRenderer>().material.color);
            Vector3 f = plates[i].transform.forward;
            // f.x * f.z near zero means no plate's forward points diagonally in the x-z plane.
            Assert.True(System.Math.Abs(f.x * f.z) < 1e-4f);
        }
        // Setting ClearFloor must remove every Floor-tagged plate within 0.1 seconds.
        floor.ClearFloor = true;
        Play("wait 0.1");
        Assert.Empty(GameObject.FindGameObjectsWithTag("Floor"));
    }
}
