/*
 * Drives the game from text: Main boots once through Start, which registers a builder for each
 * scene name in Engine.Scenes and boots on Title, then hands each input line to Run. Run splits
 * the line at spaces, acts on a named object or on the engine, and then steps one frame so that
 * scene loads, Start, Update and due Invokes take effect. The builders use Obj, Img and Put to
 * create named objects and fill the public fields of the layer scripts. Dump prints the engine's
 * object list in creation order.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the host's part. Boots the engine stand-in on Title (as Android with the
/// argument "android"), builds each scene with the objects and names the scripts look up, and runs
/// one command a line from standard input (see README).
/// </summary>
public static class Host
{
    /// <summary>
    /// Set by the first Start, so later calls return at once and scenes are registered and booted
    /// one time only.
    /// </summary>
    private static bool _started;

    public static void Main(string[] args)
    {
        // Only an argument exactly equal to android, in any position, selects Android.
        Start(args.Contains("android"));
        string line;
        // Reads until end of input; a blank line has no first word, so Run reports it as an
        // unknown command.
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    /// <summary>
    /// Boots once per process.
    /// </summary>
    public static void Start(bool android)
    {
        if (_started)
        {
            return;
        }
        _started = true;

        // Set before Boot, so the load hooks and the first scene already see Android.
        if (android)
        {
            Application.platform = RuntimePlatform.Android;
        }
        Engine.Scenes["Title"] = Title;
        Engine.Scenes["Select"] = Select;
        Engine.Scenes["Result"] = () => Obj("Canvas", null, typeof(ResultLayer));
        Engine.Scenes["Clear"] = Clear;
        Engine.Scenes["Help"] = () => Obj("Canvas", null, typeof(HelpLayer));
        Engine.Scenes["Edit"] = Edit;
        for (int i = 1; i <= 20; i++)
        {
            Engine.Scenes["Stage" + i] = Stage;
        }
        Engine.Boot(typeof(TitleLayer).Assembly, "Title");
    }

    /// <summary>
    /// One command; each but pref, wait and dump is followed by one frame.
    /// </summary>
    public static void Run(string line)
    {
        // Empty entries are dropped, so repeated spaces are harmless; a missing word throws
        // IndexOutOfRangeException and a bad number throws FormatException.
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (a.FirstOrDefault())
        {
            case "load":
                UnityEngine.SceneManagement.SceneManager.LoadScene(a[1]);
                break;
            case "click":
                // Find skips hidden objects, so a hidden or missing name gives null and this
                // throws a NullReferenceException.
                GameObject.Find(a[1]).GetComponent<Button>().onClick.Invoke();
                break;
            case "send":
                // The optional fourth word becomes an int argument, e.g. "send X M 5" calls M(5);
                // without it null is passed, and only to methods that take a parameter.
                GameObject.Find(a[1]).SendMessage(a[2], a.Length > 3 ? int.Parse(a[3]) : null);
                break;
            case "key":
                // Key names match ignoring case and count only for the next frame, which clears
                // Input.Down at its end.
                Input.Down.Add(a[1]);
                break;
            case "keyup":
                Input.Up.Add(a[1]);
                break;
            case "hit":
                ContactPoint2D point = new ContactPoint2D { normalImpulse = float.Parse(a[2]) };
                GameObject.Find(a[1]).SendMessage("OnCollisionStay2D", new Collision2D { contacts = new[] { point } });
                break;
            case "move":
                GameObject.Find(a[1]).transform.position = new Vector3(float.Parse(a[2]), float.Parse(a[3]), 0.0f);
                break;
            // pref, wait and dump return before the closing frame: pref only stores a value and
            // wait runs its own frames.
            case "pref":
                PlayerPrefs.SetInt(a[1], int.Parse(a[2]));
                return;
            case "wait":
                // Runs seconds times 60 frames, rounded: wait 0.5 gives 30 frames and wait 0.005
                // gives none.
                Engine.Run(float.Parse(a[1]));
                return;
            case "dump":
                Dump();
                return;
            default:
                Console.WriteLine("unknown command: " + line);
                return;
        }
        // Without this frame a requested scene would not load, and Start, Update and due Invokes
        // would wait for the next command.
        Engine.Frame();
    }

    /// <summary>
    /// What the person would see: each object, shown or hidden, with its position, image and text.
    /// </summary>
    private static void Dump()
    {
        foreach (GameObject obj in Engine.Objects)
        {
            // Up to two decimals, e.g. PlayerObj at the start of a stage prints (-2.3, 5.8).
            string line = obj.name + (obj.activeInHierarchy ? " shown" : " hidden") + $" ({obj.transform.position.x:0.##}, {obj.transform.position.y:0.##})";
            Image image = obj.GetComponent<Image>();
            if (image != null)
            {
                // A disabled Image prints off; an enabled one with no sprite prints nothing after
                // the equals sign.
                line += " sprite=" + (image.enabled ? image.sprite?.name : "off");
            }
            RawImage rawImage = obj.GetComponent<RawImage>();
            if (rawImage != null)
            {
                line += " texture=" + rawImage.texture?.name;
            }
            Text text = obj.GetComponent<Text>();
            if (text != null)
            {
                line += " text=" + text.text;
            }
            Console.WriteLine(line);
        }
    }

    // ------------------------------------------------------------------------
    // Scenes

    private static GameObject Obj(string name, GameObject parent, params Type[] types)
    {
        GameObject obj = new GameObject(name, types);
        obj.transform.parent = parent?.transform;
        return obj;
    }

    private static GameObject Img(string name, GameObject parent, string sprite)
    {
        GameObject obj = Obj(name, parent, typeof(Image));
        obj.GetComponent<Image>().sprite = new Sprite { name = sprite };
        return obj;
    }

    private static GameObject Put(GameObject obj, float x, float y)
    {
        obj.transform.position = new Vector3(x, y, 0.0f);
        return obj;
    }

    private static void Title()
    {
        GameObject canvas = Obj("Canvas", null);
        // The lists are filled before any Awake of this scene runs, because LoadNow holds Awakes
        // back until the builder returns.
        TitleLayer layer = Obj("TitleCamera", null, typeof(TitleLayer)).GetComponent<TitleLayer>();
        layer._iconList = new RawImage[4];
        layer._iconNameList = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            // LocalIcon1 to LocalIcon4 are numbered from 1, while Icon0 to Icon3 start at 0 and
            // are empty RawImages, each with an IconName Text child.
            Img("LocalIcon" + (i + 1), canvas, "local" + (i + 1)).GetComponent<Image>().mainTexture = new Texture2D { name = "local" + (i + 1) };
            GameObject icon = Obj("Icon" + i, canvas, typeof(RawImage));
            layer._iconList[i] = icon.GetComponent<RawImage>();
            layer._iconNameList[i] = Obj("IconName" + i, icon, typeof(Text)).GetComponent<Text>();
        }
        layer._iconNew = Img("IconNew", canvas, "new").GetComponent<Image>();
    }

    private static void Select()
    {
        GameObject canvas = Obj("Canvas", null, typeof(CanvasBase), typeof(SelectLayer));
        canvas.GetComponent<SelectLayer>()._canvasBase = canvas.GetComponent<CanvasBase>();
        Img("BtnKey", canvas, "key");
        Img("BtnRed", canvas, "red");
        for (int i = 1; i <= 20; i++)
        {
            // Btn1 to Btn20 get a Button with no listener, so a click does nothing until a script
            // adds one.
            GameObject btn = Img("Btn" + i, canvas, "blue");
            btn.AddComponent<Button>();
            Obj("Label", btn, typeof(Text)).GetComponent<Text>().text = i.ToString();
        }
    }

    private static void Stage()
    {
        Obj("GameCamera", null, typeof(GameLayer));
        GameObject canvas = Obj("GameCanvas", null, typeof(CanvasBase), typeof(Manager));
        Img("TestBanner", canvas, "banner");
        // Both texts start hidden, because MojiManager hides its object in Awake, which runs after
        // this builder returns.
        Obj("MojiMiss", canvas, typeof(MojiManager), typeof(Text)).GetComponent<Text>().text = "MISS";
        Obj("MojiClear", canvas, typeof(MojiManager), typeof(Text)).GetComponent<Text>().text = "CLEAR";
        Obj("GameBack", null);
        Put(Obj("PlayerObj", null, typeof(Player), typeof(Rigidbody2D)), -2.3f, 5.8f);
        Put(Obj("LeftHand", null, typeof(Rigidbody2D)), -2.6f, 5.2f);
        Put(Obj("RightHand", null, typeof(Rigidbody2D)), -2.0f, 5.2f);
        Obj("LightObj", null);
        Obj("ParticleGet", null, typeof(ParticleSystem));
        Obj("ParticleGet2", null, typeof(ParticleSystem));
        Put(Obj("Doll1", null, typeof(Doll)), -0.6f, -3.5f);
        Put(Obj("Doll2", null, typeof(Doll)), 0.4f, -3.5f);
        Put(Obj("Tony", null, typeof(Doll)), 1.2f, -3.5f).GetComponent<Doll>()._tony = true;
    }

    private static void Clear()
    {
        Obj("Canvas", null, typeof(ClearLayer));
        Put(Obj("audien_19", null, typeof(Rigidbody2D)), 0.0f, -1.0f);
    }

    private static void Edit()
    {
        GameObject canvas = Obj("Canvas", null, typeof(EditLayer));
        foreach (string name in new[] { "BtnOn0", "BtnOn1", "BtnOff0", "BtnOff1" })
        {
            // The sprite name is the object name without Btn, lowercased: BtnOn0 gives on0 and
            // BtnOff1 gives off1.
            Img(name, canvas, name.Substring(3).ToLower());
        }
        Img("BtnSoundOn", canvas, "on1").AddComponent<Button>();
        Img("BtnSoundOff", canvas, "off0").AddComponent<Button>();
    }
}
