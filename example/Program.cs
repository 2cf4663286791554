// Does the host's part that Unity plays for the scripts in src/: builds the Game scene in code, runs
// the frame loop, and turns typed commands into keys, axes, a pad, physics contacts and button clicks.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Each becomes a Pickable object in a row at z 2 with x = 2i - 3 (apple -3, book -1, phone 1,
	/// ball 3); the words in family name these items.
	/// </summary>
	static readonly string[] items = { "apple", "book", "phone", "ball" };
	// Name, liked item, disliked item.
	static readonly string[] family = { "Dad apple book", "Mum book phone", "Grandma phone ball", "Kid ball apple" };
	/// <summary>
	/// A command equal to one of these, after spacing is normalised, is a key press, checked before
	/// the switch.
	/// </summary>
	static readonly string[] keys = { "space", "e", "o", "p", "joystick button 0", "joystick button 2" };
	static readonly string[] clicks = { "PauseGame", "ResumeGame", "LoadLevel", "QuitGame", "StartFreeMode", "StartIntro" };

	static void Main()
	{
		// Builds the scene before the first command. The loop also stops once Application.Quit
		// sets quitRequested, and every command, even an unknown one, is followed by the screen
		// line.
		Build();
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			Command(line);
			Console.WriteLine(Screen());
		}
	}

	// The Game scene.
	static void Build()
	{
		// Set directly because LoadScene only takes effect at the end of an Engine frame.
		SceneManager.sceneName = "Game";
		var menu = New("Menu", tag: "Menu").AddComponent<Menu>();
		menu.tutorialMenu = New("tutorialMenu", menu.gameObject);
		menu.panelIntro = New("panelIntro", menu.gameObject, active: false);

		var gm = New("GM", tag: "GM").AddComponent<GameManager>();
		gm.countDownText = New("countDownText").AddComponent<Text>();

		var player = New("Player", tag: "Player");
		var p = player.AddComponent<Player>();
		player.AddComponent<Rigidbody>();
		player.AddComponent<CapsuleCollider>();
		p.audioSource = player.AddComponent<AudioSource>();
		p.hit = new AudioClip { name = "hit" };
		p.picker = New("Picker", player, active: false);
		p.picker.AddComponent<PlayerPicker>();
		p.picker.AddComponent<Collider>();
		p.pickedObjectTextBox = New("pickedObjectTextBox", active: false);
		// Its holder starts inactive, so Screen shows the picked item only once
		// pickedObjectTextBox is activated.
		gm.objectPickedText = New("objectPickedText", p.pickedObjectTextBox).AddComponent<Text>();

		for (int i = 0; i < items.Length; i++)
		{
			var item = New(items[i], tag: "Pickable", position: new Vector3(2 * i - 3, 0, 2));
			item.AddComponent<Rigidbody>();
			item.AddComponent<Collider>();
		}

		// The prefabs are not in the scene: an inactive holder keeps them out of its searches.
		var prefabs = New("Prefabs", active: false);
		var grito = new AudioClip { name = "grito" };
		// Each family line is split on spaces into name, like and dislike, and gives one prefab
		// such as "Dad Variant".
		gm.characters = family.Select(line =>
		{
			var member = line.Split(' ');
			var c = New(member[0] + " Variant", prefabs, "Family");
			c.AddComponent<Rigidbody>();
			c.AddComponent<Collider>();
			c.AddComponent<ConfigurableJoint>();
			var f = c.AddComponent<Family>();
			f.likes = new[] { member[1] };
			f.dislikes = new[] { member[2] };
			// One inactive child per liked item, named after it, so Screen prints the item's name
			// while it shows.
			f.emojis = f.likes.Select(like => New(like, c, active: false)).ToArray();
			f.happy = New("happy", c, active: false);
			f.sad = New("sad", c, active: false);
			f.frustrationBar = New("frustrationBar", c, position: new Vector3(0, 2, 0));
			f.frustrationBar.AddComponent<Slider>();
			f.frustrationBar.AddComponent<LookAtCamera>();
			f.grito = grito;
			f.audioSource = c.AddComponent<AudioSource>();
			return c;
		}).ToArray();
		gm.seats = Enumerable.Range(0, 3).Select(i => New("Seat" + i, position: new Vector3(2 * i - 2, 0, 6))).ToArray();

		var checker = New("Checker", position: new Vector3(0, 0, 6)).AddComponent<Checker>();
		checker.GM = gm.gameObject;
		checker.familyMembers = new GameObject[0];

		var cam = New("Main Camera", tag: "MainCamera", position: new Vector3(0, 5, -7));
		var follow = cam.AddComponent<CameraFollow>();
		follow.Target = player.transform;
		follow.camTransform = cam.transform;
	}

	/// <summary>
	/// position is in world space. It is set before the parent, and the parent setter keeps it, so
	/// a child given (0, 2, 0) lands at world (0, 2, 0), not 2 above its parent.
	/// </summary>
	static GameObject New(string name, GameObject parent = null, string tag = "Untagged", bool active = true, Vector3 position = default)
	{
		var g = new GameObject(name) { tag = tag };
		g.transform.position = position;
		g.transform.parent = parent?.transform;
		g.SetActive(active);
		return g;
	}

	public static void Command(string line)
	{
		// Empty entries are dropped and all rejoins the words with single spaces, so "joystick
		// button 0" still matches a key name.
		var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var all = string.Join(" ", w);
		var rest = string.Join(" ", w.Skip(1));
		float v = 0;
		// Only the last word is parsed, and only when there are two or more words, in invariant
		// culture: "wait 0.5" gives 0.5 in any locale.
		bool number = w.Length > 1 && float.TryParse(w[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out v);
		if (keys.Contains(all))
		{
			Input.Press(all);
			// The engine clears pressed keys at the end of the frame, so the key is down for this
			// one frame only.
			Frame(null);
			return;
		}
		switch (w.FirstOrDefault())
		{
			case "axis" when w.Length == 3 && number && (w[1] == "Horizontal" || w[1] == "Vertical"):
				Input.Hold(w[1], v);
				return;
			case "joystick" when rest == "on" || rest == "off":
				Input.joysticks = rest == "on" ? new[] { "pad" } : new string[0];
				return;
			case "wait" when w.Length == 2 && number:
				// One frame per 0.02, rounded: wait 1 runs 50 frames and wait 3.1 runs 155. While
				// timeScale is 0 these frames pass no game time.
				for (int i = 0; i < Math.Round(v / Engine.step); i++)
					Frame(null);
				return;
			case "trigger" or "leave" or "collide" when w.Length == 3 && Find(w[1], true) is GameObject a && Find(w[2], true) is GameObject b:
				// Both objects must be active. The message reaches a's components after physics
				// and before Update; collide wraps b in a Collision, while trigger and leave pass
				// b's Collider, which is null if b has none.
				Frame(() => a.SendMessage(w[0] == "collide" ? "OnCollisionEnter" : w[0] == "trigger" ? "OnTriggerEnter" : "OnTriggerExit", w[0] == "collide" ? new Collision(b) : b.GetComponent<Collider>()));
				return;
			case "click" when w.Length >= 2 && w.Length <= 3 && clicks.Contains(w[1]) && GameObject.FindGameObjectWithTag("Menu") is GameObject menu:
				// The optional third word becomes the method's argument, null when absent.
				Frame(() => menu.SendMessage(w[1], w.ElementAtOrDefault(2)));
				return;
			// Searches inactive objects too; rest lets the name contain spaces.
			case "look" when Find(rest, false) is GameObject g:
				var t = g.transform;
				Console.WriteLine(g.name + ": position " + t.position + ", rotation " + t.rotation + ", velocity " + (g.GetComponent<Rigidbody>()?.velocity ?? Vector3.zero)
					+ ", parent " + (t.parent?.name ?? "none") + ", active " + g.activeInHierarchy);
				return;
		}
		// Also reached when a known command fails its guard, such as wait without a number.
		Console.WriteLine("unknown command or name: " + line);
	}

	// When Game is loaded again it is built afresh; an ending scene holds nothing.
	static void Frame(Action events)
	{
		// Engine.Frame has cleared the old objects before it returns the name, so Build starts
		// from an empty scene.
		if (Engine.Frame(events) == "Game")
			Build();
	}

	// The object of that name, spaces trimmed.
	public static GameObject Find(string name, bool activeOnly) =>
		GameObject.FindObjectsOfType<GameObject>(!activeOnly).FirstOrDefault(g => g.name.Trim() == name);

	// What the screen shows.
	public static string Screen()
	{
		var s = "scene " + SceneManager.sceneName;
		var gm = GameObject.FindGameObjectWithTag("GM")?.GetComponent<GameManager>();
		if (gm == null)
			return s;
		s += " | countdown " + gm.countDownText.text;
		if (gm.objectPickedText.gameObject.activeInHierarchy)
			s += " | picked " + gm.objectPickedText.text;
		foreach (var f in GameObject.FindGameObjectsWithTag("Family").Select(g => g.GetComponent<Family>()))
			s += " | " + f.name.Trim() + " " + f.frustrationBar.GetComponent<Slider>().value
				+ string.Concat(f.emojis.Append(f.happy).Append(f.sad).Where(g => g.activeSelf).Select(g => " " + g.name));
		return s + " | player " + GameObject.FindGameObjectWithTag("Player").transform.position
			+ " | camera " + GameObject.FindGameObjectWithTag("MainCamera").transform.position;
	}
}
