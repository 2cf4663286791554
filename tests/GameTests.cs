/*
 * Runs the game through Program.Command, as typed lines would, and checks the scene objects, the
 * Screen line and the console text that result. The constructor gives each test a freshly built
 * Game scene with axes and pad reset, since Input and Time are static and the tests share them.
 * Game time comes only from wait commands, one frame per 0.02, so wait 3.1 is 155 frames. Seated,
 * Bar and Countdown read the active family members, their bars and the countdown text when they
 * are called.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The stand-in's scene is shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// Captured so tests can find the "sound ..." lines that AudioSource.PlayOneShot writes.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	// A fresh Game scene, loaded as the o key loads it, after a paused last frame of the old one.
	public GameTests()
	{
		Console.SetOut(output);
		// With timeScale 0 the loading frame runs no physics or FixedUpdate and adds no game time.
		// At its end the pending load clears the old objects and Program rebuilds Game.
		Time.timeScale = 0;
		SceneManager.LoadScene("Game");
		Do("wait 0.02", "axis Horizontal 0", "axis Vertical 0", "joystick off");
		Time.timeScale = 1;
		Application.quitRequested = false;
	}

	static void Do(params string[] lines)
	{
		foreach (var line in lines)
			Program.Command(line);
	}

	static GameObject Tagged(string tag) => GameObject.FindGameObjectWithTag(tag);
	static GameManager GM => Tagged("GM").GetComponent<GameManager>();
	static Family[] Seated => GameObject.FindGameObjectsWithTag("Family").Select(g => g.GetComponent<Family>()).ToArray();
	static float Bar(Family f) => f.frustrationBar.GetComponent<Slider>().value;
	static float Countdown => float.Parse(GM.countDownText.text.TrimEnd('s'));

	[Fact]
	public void StartSeatsThreeDistinctMembersThatTheCheckerFinds()
	{
		Do("wait 0.2");
		var seated = GameObject.FindGameObjectsWithTag("Family");
		// Compared in order: the i-th member found by tag must stand on seat i.
		Assert.Equal(GM.seats.Select(s => s.transform.position), seated.Select(g => g.transform.position));
		Assert.Equal(3, seated.Select(g => g.name).Distinct().Count());
		Assert.All(seated, g => Assert.DoesNotContain("Variant", g.name));
		Assert.Equal(seated, Program.Find("Checker", true).GetComponent<Checker>().familyMembers);
	}

	[Fact]
	public void RequestRoundsTimeOutAndEndInGoodEnding()
	{
		// After 155 frames exactly one member shows a liked item, the shout has played and the
		// countdown has started near 10.
		Do("wait 3.1");
		var asking = Seated.Where(f => f.emojis.Any(e => e.activeSelf)).ToArray();
		Assert.Single(asking);
		Assert.Contains(asking[0].emojis.Single(e => e.activeSelf).name, asking[0].likes);
		Assert.Contains("sound grito", output.ToString());
		Assert.InRange(Countdown, 9.8f, 10);
		Do("wait 1");
		Assert.InRange(Countdown, 8.8f, 9);

		Do("wait 9.5");
		// Once the countdown has run out, every seated bar reads 16.
		Assert.All(Seated, f => Assert.Equal(16, Bar(f)));
		Assert.DoesNotContain(Seated, f => f.emojis.Any(e => e.activeSelf));
		Do("wait 3");
		Assert.Single(Seated, f => f.emojis.Any(e => e.activeSelf));

		Do("wait 50");
		Assert.Equal("Game", SceneManager.sceneName);
		Do("wait 4");
		Assert.Equal("GoodEnding", SceneManager.sceneName);
	}

	[Fact]
	public void AxesMoveAndTurnThePlayerUpToTopSpeedAndAPadInvertsThem()
	{
		var body = Tagged("Player").GetComponent<Rigidbody>();
		Do("axis Horizontal 1", "wait 1");
		// After 50 frames the player has passed x 3, moves at the top speed of 6 and faces +x.
		Assert.True(body.transform.position.x > 3);
		Assert.Equal(6, body.velocity.x, 3);
		Assert.Equal(1, (body.transform.rotation * new Vector3(0, 0, 1)).x, 3);

		Do("joystick on", "wait 1");
		Assert.Equal(-6, body.velocity.x, 3);
		Assert.Equal(-1, (body.transform.rotation * new Vector3(0, 0, 1)).x, 3);
	}

	[Fact]
	public void SpacePicksUpAndDropsAndEThrowsAlongTheLastMove()
	{
		var player = Tagged("Player");
		var apple = Program.Find("apple", true);
		// Two cases leave nothing picked: nothing in the Picker's range, and a trigger cancelled
		// by leave.
		Do("space", "wait 0.3");
		Assert.False(player.GetComponent<Player>().somethingPicked);
		Do("trigger Picker apple", "leave Picker apple", "space", "wait 0.3");
		Assert.Null(apple.transform.parent);

		// Five frames of moving right give the later throw its direction.
		Do("axis Horizontal 1", "wait 0.1", "axis Horizontal 0", "space", "trigger Picker apple", "wait 0.3");
		Assert.Same(player.transform, apple.transform.parent);
		Assert.Equal(1, apple.transform.position.y, 3);
		Assert.Contains("| picked apple |", Program.Screen());
		Assert.Contains("sound hit", output.ToString());

		Do("space");
		Assert.Null(apple.transform.parent);
		Assert.DoesNotContain("picked", Program.Screen());

		// e throws the held item along that move, +x, at speed 5.
		Do("space", "trigger Picker apple", "wait 0.3", "e");
		Assert.Null(apple.transform.parent);
		Assert.Equal(5, apple.GetComponent<Rigidbody>().velocity.x, 3);

		var member = Seated[0].gameObject;
		Do("space", "trigger Picker " + member.name.Trim(), "wait 0.3");
		Assert.Same(player.transform, member.transform.parent);
		Assert.Null(member.GetComponent<ConfigurableJoint>());
	}

	[Fact]
	public void LikedItemsCalmAMemberAndDislikedOnesLoseTheGame()
	{
		Do("wait 3.1");
		var f = Seated[0];
		var liked = Program.Find(f.likes[0], true);
		Do("trigger Checker " + f.likes[0]);
		// A liked item lowers the bar by 3, from 10 to 7, and stops the countdown.
		Assert.Equal(7, Bar(f));
		Assert.True(f.happy.activeSelf);
		Assert.False(GM.countDownTimer);
		Do("wait 0.6");
		// The item is renamed used, so triggering it again changes nothing.
		Assert.Equal("used", liked.name);
		Do("trigger Checker used");
		Assert.Equal(7, Bar(f));
		Do("wait 3");
		Assert.True(GM.countDownTimer);

		// Twice before the item is renamed: 10 + 5 + 5 reaches maxFrustration.
		var g = Seated.First(m => m != f && m.dislikes[0] != f.likes[0]);
		Do("trigger Checker " + g.dislikes[0]);
		Assert.Equal(15, Bar(g));
		Assert.True(g.sad.activeSelf);
		Do("trigger Checker " + g.dislikes[0], "wait 0.9");
		Assert.Equal("Game", SceneManager.sceneName);
		Do("wait 0.2");
		Assert.Equal("BadEnding", SceneManager.sceneName);
	}

	[Fact]
	public void TheCheckerIgnoresWhatIsNotPickableAndLikesStopAtZero()
	{
		Do("wait 0.2");
		// Whose like no seated member dislikes.
		var f = Seated.First(m => Seated.All(o => o.dislikes[0] != m.likes[0]));
		// Untagged, the item changes no bar and shows no face.
		Program.Find(f.likes[0], true).tag = "Untagged";
		Do("trigger Checker " + f.likes[0]);
		Assert.All(Seated, m => Assert.Equal(10, Bar(m)));
		Assert.DoesNotContain(Seated, m => m.happy.activeSelf || m.sad.activeSelf);

		// 10, 7, 4, 1, -2, and the fifth does nothing: the disliked item then shows 3, not 0.
		Program.Find(f.likes[0], true).tag = "Pickable";
		Do(Enumerable.Repeat("trigger Checker " + f.likes[0], 5).Append("trigger Checker " + f.dislikes[0]).ToArray());
		Assert.Equal(3, Bar(f));
		// No request was active, so none queued one.
		Do("wait 3.2");
		// [1..] has one piece per occurrence, so exactly one shout was written in the whole test.
		Assert.Single(output.ToString().Split("grito")[1..]);
	}

	[Fact]
	public void AMemberHitByAnItemOrThePlayerShouts()
	{
		Do("wait 0.1");
		var name = Seated[0].name.Trim();
		// A seat does not make a member shout; an item or the Player does.
		Do("collide " + name + " Seat0");
		Assert.DoesNotContain("grito", output.ToString());
		Do("collide " + name + " apple");
		Assert.Contains("sound grito", output.ToString());
		output.GetStringBuilder().Clear();
		Do("collide " + name + " Player");
		Assert.Contains("sound grito", output.ToString());
	}

	[Fact]
	public void TheMenuReloadsPausesQuitsAndShowsItsPanels()
	{
		Do("axis Horizontal 1", "wait 0.5", "axis Horizontal 0", "o");
		// The o key reloads the scene, so the new Player is back at x 0.
		Assert.Equal(0, Tagged("Player").transform.position.x);

		Do("wait 3.2", "click PauseGame");
		var paused = GM.countDownText.text;
		Do("wait 1");
		Assert.Equal(paused, GM.countDownText.text);
		Do("click ResumeGame", "wait 0.1");
		Assert.NotEqual(paused, GM.countDownText.text);

		var menu = Tagged("Menu").GetComponent<Menu>();
		Do("click StartFreeMode", "click StartIntro");
		Assert.False(menu.tutorialMenu.activeSelf);
		Assert.True(menu.panelIntro.activeSelf);

		// The p key quits just as the QuitGame click does; the flag is reset in between.
		Do("p");
		Assert.True(Application.quitRequested);
		Application.quitRequested = false;
		Do("click QuitGame");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void TheCameraFollowsThePlayerAndTheBarsFaceIt()
	{
		Do("axis Horizontal 1", "wait 2");
		var player = Tagged("Player").transform.position;
		var cam = Tagged("MainCamera").transform.position;
		Assert.True(player.x > 8);
		// After 2 s the camera trails the player by at most 2.5 in x and keeps its (0, 5, -7)
		// offset in y and z.
		Assert.InRange(player.x - cam.x, 0, 2.5f);
		Assert.Equal(5, cam.y - player.y, 3);
		Assert.Equal(-7, cam.z - player.z, 3);

		var bar = Seated[0].frustrationBar.transform;
		var toCamera = cam - bar.position;
		// Compares yaw in the x-z plane: the bar's forward direction must point at the camera.
		Assert.Equal(MathF.Atan2(toCamera.x, toCamera.z), MathF.Atan2((bar.rotation * new Vector3(0, 0, 1)).x, (bar.rotation * new Vector3(0, 0, 1)).z), 3);
	}
}
