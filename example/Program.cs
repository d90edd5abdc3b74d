/*
 * Builds the two levels in code, registers them with SceneManager, and turns typed commands into
 * input for the frame loop, printing a text picture of the board after each accepted command.
 * Start resets Engine, maps each scene name to a BuildLevel call and loads Level1. Run then writes
 * the static Input fields and calls Engine.Frame once or several times per command. View reads the
 * live objects back through FindObjectOfType. Start must run before Run or View, since View
 * expects a GridManager, a PlayerMovement, a GameManager, a Text and the UI screens to exist.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The host's part, as Unity's player would do it: builds the levels in code as the scene files would lay them out,
// runs the frame loop, feeds typed input and prints a text view of the screen.
public static class Program
{
    /// <summary>
    /// Words accepted as one-word commands, each mapped to the KeyCode that Run writes into
    /// Input.keyUp; the lookup is case-sensitive, so "W" is an unknown command.
    /// </summary>
    static Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>
    {
        { "w", KeyCode.W }, { "a", KeyCode.A }, { "s", KeyCode.S }, { "d", KeyCode.D },
        { "up", KeyCode.UpArrow }, { "left", KeyCode.LeftArrow }, { "down", KeyCode.DownArrow }, { "right", KeyCode.RightArrow }
    };

    public static void Main()
    {
        Start();
        // A second frame runs before the first view, on top of the one Start runs after loading
        // Level1.
        Engine.Frame();
        Console.WriteLine(View());
        string line;
        // Reads until Console.ReadLine gives null at the end of input; an accepted line prints a
        // fresh view, any other line only an error message.
        while ((line = Console.ReadLine()) != null)
        {
            if (Run(line))
            {
                Console.WriteLine(View());
            }
            else
            {
                Console.WriteLine("unknown command: " + line);
            }
        }
    }

    public static void Start()
    {
        // Each test calls Start again as well, so Reset runs first and the scene registrations and
        // the load below happen afresh every time.
        Engine.Reset();
        // The builder's argument becomes the grid's nextlevel: Level1 leads on to Level2, and
        // Level2 gets an empty string as its next level.
        SceneManager.scenes["Level1"] = () => BuildLevel("Level2");
        SceneManager.scenes["Level2"] = () => BuildLevel("");
        SceneManager.LoadScene("Level1");
        Engine.Frame();
    }

    public static bool Run(string line)
    {
        // RemoveEmptyEntries lets several spaces separate words; a blank line gives no words,
        // matches no branch and returns false.
        string[] p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            if (p.Length == 1 && keys.ContainsKey(p[0]))
            {
                // A key command sets the key for one frame, then runs half a second of frames
                // before the next command is read.
                Input.keyUp = keys[p[0]];
                Engine.Frame();
                Wait(0.5f);
            }
            else if (p.Length == 5 && p[0] == "drag")
            {
                // The four numbers after "drag" are start x, start y, end x and end y; any that
                // float.Parse rejects raises FormatException, which ends in returning false.
                float[] n = Array.ConvertAll(p[1..], s => float.Parse(s, CultureInfo.InvariantCulture));
                // Five held samples at quarter steps, each with its own frame: "drag 400 300 500
                // 300" presses at x 400, 425, 450, 475 and 500 with y 300, then releases at (500,
                // 300) in a sixth frame.
                for (int i = 0; i <= 4; i++)
                {
                    Mouse(true, n[0] + (n[2] - n[0]) * i / 4, n[1] + (n[3] - n[1]) * i / 4);
                }
                Mouse(false, n[2], n[3]);
                Wait(0.5f);
            }
            else if (p.Length == 2 && p[0] == "wait")
            {
                // Wait turns the seconds into a frame count; a negative or tiny value runs no
                // frames but the command still counts as accepted.
                Wait(float.Parse(p[1], CultureInfo.InvariantCulture));
            }
            else if (p.Length == 2 && p[0] == "state")
            {
                // Enum.Parse matches the state name case-sensitively and throws ArgumentException
                // for an unknown one, which the catch below turns into false; no frame runs for
                // this command itself.
                GameState.Instance().SetState(Enum.Parse<GameState.CurrentGameState>(p[1]));
            }
            else
            {
                return false;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException)
        {
            // Only these parse errors become an unknown command; any other exception from the game
            // code passes on to the caller.
            return false;
        }
        return true;
    }

    public static void Mouse(bool held, float x, float y)
    {
        // mouseHeld and mouseUp are always opposite, so a call is either a press-or-drag frame or
        // a release frame, and exactly one Engine.Frame runs per call.
        Input.mouseHeld = held;
        Input.mouseUp = !held;
        Input.mousePosition = new Vector3(x, y, 0);
        Engine.Frame();
    }

    static void Wait(float seconds)
    {
        // The frame count is seconds divided by Engine.FrameTime, rounded with Math.Round's
        // half-to-even rule; if FrameTime were 0.02, "wait 0.5" would run 25 frames, and zero or
        // negative seconds run none.
        for (int i = Mathf.RoundToInt(seconds / Engine.FrameTime); i > 0; i--)
        {
            Engine.Frame();
        }
    }

    public static bool HasControl(PlayerMovement player)
    {
        // Reads PlayerMovement's private canControl field through reflection; if the field did not
        // exist, GetField would give null and this line would throw NullReferenceException.
        return (bool)typeof(PlayerMovement).GetField("canControl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player);
    }

    public static string View()
    {
        GridManager grid = Object.FindObjectOfType<GridManager>();
        PlayerMovement player = Object.FindObjectOfType<PlayerMovement>();
        // cells is indexed [column, row] with row 0 at the bottom of the board; if any of the
        // looked-up objects is missing, dereferencing it throws.
        char[,] cells = new char[grid.GridWidth, grid.GridHeight];
        for (int x = 0; x < grid.GridWidth; x++)
        {
            for (int y = 0; y < grid.GridHeight; y++)
            {
                Tile t = grid.GetTile(x, y);
                // A missing tile draws as a space, a tile carrying EndStairs as '^' and any other
                // tile as '.'; the bare GetComponent result is tested through UnityEngine.Object's
                // bool conversion.
                cells[x, y] = t == null ? ' ' : t.GetComponent<EndStairs>() ? '^' : '.';
            }
        }
        StringBuilder text = new StringBuilder();
        foreach (Weapon w in Object.FindObjectsOfType<Weapon>())
        {
            // The weapon the player carries is left out, so it never hides the '@'.
            if (player.GetWeapon() != w)
            {
                Mark(cells, w.transform.position, 'W', grid);
            }
        }
        foreach (Enemy e in Object.FindObjectsOfType<Enemy>())
        {
            // The enemy line reports the cell Mark computed even when it lies off the board and
            // nothing was drawn; LaserArray[0] needs each enemy to have at least one laser.
            string cell = Mark(cells, e.transform.position, 'E', grid);
            text.AppendLine(string.Format("enemy {0} on screen={1} lasers={2}", cell, e.onScreen, e.LaserArray[0].activeSelf ? "on" : "off"));
        }
        // The player is marked after the weapons and enemies, so '@' wins any shared cell;
        // projectiles are only listed by position, not drawn.
        Mark(cells, player.transform.position, '@', grid);
        foreach (SimpleProjectile shot in Object.FindObjectsOfType<SimpleProjectile>())
        {
            text.AppendLine("projectile " + shot.transform.position);
        }

        StringBuilder board = new StringBuilder();
        // Rows are printed from the highest y down, so row 0 is the last line of the board.
        for (int y = grid.GridHeight - 1; y >= 0; y--)
        {
            for (int x = 0; x < grid.GridWidth; x++)
            {
                board.Append(cells[x, y]);
            }
            board.AppendLine();
        }
        GameManager manager = Object.FindObjectOfType<GameManager>();
        string screen = "none";
        foreach (UI_Screen s in UIScreenManager.Instance().Screens)
        {
            // When more than one screen is active, the last one in Screens wins; with none active
            // the word stays "none".
            screen = s.gameObject.activeSelf ? s.showForState.ToString() : screen;
        }
        // The status line gives the scene name, Time.timeSinceLevelLoad to two decimals, the game
        // state, the shown screen and the panel, where an active fail panel is reported ahead of
        // the win panel.
        board.AppendLine(string.Format("{0} t={1:F2} state={2} screen={3} panel={4}", SceneManager.GetActiveScene().name, Time.timeSinceLevelLoad,
            GameState.Instance().GetState(), screen, manager.FailPanel.activeSelf ? "fail" : manager.WinPanel.activeSelf ? "win" : "none"));
        board.AppendLine(string.Format("{0} | control={1} weapon={2}", Object.FindObjectOfType<Text>().text, HasControl(player), player.GetWeaponEquipped()));
        // Enemy and projectile lines follow the board and its two status lines.
        return board.Append(text).ToString();
    }

    static string Mark(char[,] cells, Vector3 position, char c, GridManager grid)
    {
        // The column is the rounded world x plus half the grid width, the row the rounded world z;
        // in a grid 9 wide, GridWidth / 2 is 4 by integer division, so an enemy built at world x 3
        // lands in column 7.
        int x = Mathf.RoundToInt(position.x) + grid.GridWidth / 2, y = Mathf.RoundToInt(position.z);
        // Off-board positions are not drawn, yet their coordinates are still returned.
        if (x >= 0 && y >= 0 && x < grid.GridWidth && y < grid.GridHeight)
        {
            cells[x, y] = c;
        }
        return "(" + x + "," + y + ")";
    }

    static void BuildLevel(string nextlevel)
    {
        // The screens and the GameState are built only when GameState.Instance() gives null, so a
        // level built while an instance exists reuses it.
        if (GameState.Instance() == null)
        {
            BuildScreens();
        }

        GameObject player = Box("Player", null, new Vector3(0, 0.6f, 0), Vector3.one * 0.6f);
        player.tag = "Player";
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<PlayerMovement>();

        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        SmoothFollowCamera follow = cam.AddComponent<SmoothFollowCamera>();
        follow.Target = player.transform;
        // The camera starts at its offset, 7 up and 7 back from the player, pitched 45 degrees
        // down, which points it along the offset back at the player.
        follow.Offset = new Vector3(0, 7, -7);
        cam.transform.position = player.transform.position + follow.Offset;
        cam.transform.rotation = Quaternion.Euler(45, 0, 0);
        cam.AddComponent<Camera>();

        // The strip hangs from the top edge of the view down to the board, from half a row to two rows ahead of the player.
        BoxCollider strip = new GameObject("ActivateTurret").AddComponent<BoxCollider>();
        // In the strip's own space the box spans y from -11.65 to -0.15 and z from 3.95 to 5.65,
        // and is 20 wide in x.
        strip.center = new Vector3(0, -5.9f, 4.8f);
        strip.size = new Vector3(20, 11.5f, 1.7f);
        strip.gameObject.AddComponent<ActivateTurret>();

        GridManager grid = new GameObject("GridManager").AddComponent<GridManager>();
        grid.nextlevel = nextlevel;
        grid.GridTile = TilePrefab("Tile");
        grid.EndStairs = TilePrefab("Stairs");
        // EndStairs is added after TilePrefab returns, so only the stairs prefab carries it.
        grid.EndStairs.gameObject.AddComponent<EndStairs>();

        FloorGenerator floor = new GameObject("Floor").AddComponent<FloorGenerator>();
        floor.FloorPlate = new GameObject("FloorPlate");
        floor.FloorPlate.tag = "Floor";
        floor.FloorPlate.AddComponent<MeshRenderer>();
        Engine.Prefab(floor.FloorPlate);
        floor.lightTile = new Material { color = new Color(0.8f, 0.8f, 0.8f, 1) };
        floor.darkTile = new Material { color = new Color(0.2f, 0.2f, 0.2f, 1) };
        floor.GenerateFloor = true;

        // Arguments are grid column, grid row, laser length and laser angles; a yaw of 270 turns
        // forward to -x, 0 keeps +z and 180 gives -z.
        MakeEnemy(7, 3, 2, 270);
        MakeEnemy(5, 3, 2, 0);
        MakeEnemy(2, 5, 1, 180).gameObject.AddComponent<MoveTurret>();

        GameObject weapon = Box("Weapon", null, new Vector3(0, 0.6f, 1), Vector3.one * 0.4f);
        // Four beams at yaws 0, 90, 180 and 270, each 1.5 long, so index 0 points +z and index 1
        // points +x.
        WeaponLasers[] beams = new WeaponLasers[4];
        for (int i = 0; i < beams.Length; i++)
        {
            beams[i] = Beam("WeaponLaser", weapon.transform, i * 90, 1.5f).AddComponent<WeaponLasers>();
        }
        weapon.AddComponent<Weapon>().LaserArray = beams;

        // World x 4 is column 8 when columns are offset by 4.
        Box("Exit", null, new Vector3(4, 0.6f, 0), Vector3.one * 0.4f).AddComponent<Exit>();

        GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.FailPanel = new GameObject("FailPanel");
        manager.WinPanel = new GameObject("WinPanel");
        manager.gameObject.AddComponent<ButtonActions>();
    }

    static void BuildScreens()
    {
        new GameObject("GameState").AddComponent<GameState>();
        GameObject ui = new GameObject("UI");
        ui.AddComponent<DontDestroyOnLoad>();
        UIScreenManager screens = ui.AddComponent<UIScreenManager>();
        // Screen i shows for state value i + 1, so the four values from 1 upward each get one
        // screen and value 0 gets none.
        screens.Screens = new UI_Screen[4];
        for (int i = 0; i < screens.Screens.Length; i++)
        {
            GameObject s = new GameObject("Screen");
            s.transform.SetParent(ui.transform);
            screens.Screens[i] = s.AddComponent<UI_Screen>();
            screens.Screens[i].showForState = (GameState.CurrentGameState)(i + 1);
        }
        GameObject label = new GameObject("Label");
        label.transform.SetParent(ui.transform);
        label.AddComponent<Text>();
        UI_LabelUpdater updater = label.AddComponent<UI_LabelUpdater>();
        // The label reads the "clearTileCount" value and formats it through "{0}".
        updater.dataKey = "clearTileCount";
        updater.defaultString = "Free tiles: {0}";
    }

    static Tile TilePrefab(string name)
    {
        GameObject tile = Box(name, null, Vector3.zero, Vector3.one);
        tile.AddComponent<MeshRenderer>();
        // The collider and renderer are added before Engine.Prefab, the Tile component after it.
        Engine.Prefab(tile);
        return tile.AddComponent<Tile>();
    }

    static Enemy MakeEnemy(int x, int y, float laserLength, params float[] laserAngles)
    {
        // World x is the column minus 4, the inverse of Mark's offset for a 9-wide grid; y 0.6
        // lifts the box off the board.
        GameObject e = Box("Enemy", null, new Vector3(x - 4, 0.6f, y), Vector3.one * 0.8f);
        e.tag = "Enemy";
        GameObject[] lasers = new GameObject[laserAngles.Length];
        for (int i = 0; i < lasers.Length; i++)
        {
            lasers[i] = Beam("Laser", e.transform, laserAngles[i], laserLength);
            lasers[i].AddComponent<Lasers>();
        }
        GameObject circle = new GameObject("AlertCircle");
        circle.transform.SetParent(e.transform);
        circle.AddComponent<SpriteRenderer>().color = new Color(1, 0, 0, 1);
        e.AddComponent<AudioSource>();

        // Each enemy gets its own projectile and explosion prefab; the projectile has a
        // localVelocity of 8 along z, a killDistance of 10 and doRaycast on.
        GameObject projectile = new GameObject("Projectile");
        SimpleProjectile shot = projectile.AddComponent<SimpleProjectile>();
        shot.localVelocity = new Vector3(0, 0, 8);
        shot.killDistance = 10;
        shot.doRaycast = true;
        Engine.Prefab(projectile);
        GameObject explosion = new GameObject("Explosion");
        explosion.AddComponent<AutoRotate>();
        Engine.Prefab(explosion);

        Enemy enemy = e.AddComponent<Enemy>();
        enemy.AlertCircle = circle.transform;
        enemy.LaserArray = lasers;
        enemy.laserSound = new AudioClip { name = "laser" };
        enemy.projectilePrefab = projectile;
        enemy.Explosion = explosion;
        return enemy;
    }

    static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size)
    {
        GameObject g = new GameObject(name);
        g.transform.position = position;
        // parent may be null, which leaves the object at the root.
        g.transform.SetParent(parent);
        g.AddComponent<BoxCollider>().size = size;
        return g;
    }

    // A beam that starts at its parent's edge and reaches length along the turn's forward.
    static GameObject Beam(string name, Transform parent, float angle, float length)
    {
        Quaternion turn = Quaternion.Euler(0, angle, 0);
        // At yaw 90, turn * forward is (1, 0, 0), so the beam starts 0.5 to the parent's +x; the
        // collider centre sits length / 2 further along the beam's own z, so the box reaches from
        // 0.5 to 0.5 + length from the parent.
        GameObject beam = Box(name, parent, parent.position + turn * Vector3.forward * 0.5f, new Vector3(0.2f, 0.2f, length));
        beam.transform.rotation = turn;
        beam.GetComponent<BoxCollider>().center = new Vector3(0, 0, length / 2);
        beam.AddComponent<SpriteRenderer>();
        return beam;
    }
}
