// The start's typed commands, as a player would act: tap a button, touch the screen, drag a
// face-up card into the cauldron, press the back key, type into a text field, let time pass, or
// look at the screen. Each action is followed by one frame; `wait` runs frames for that long.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Commands
{
	/// <summary>
	/// One frame step of 1/30 s; every command that acts on the game hands this step to
	/// Engine.Frame or Engine.Run, so one frame advances virtual time by a thirtieth of a second.
	/// </summary>
	public const float FrameTime = 1f / 30f;

	public const string Help = "commands: tap <button> | touch | drag <circle|square|triangle|x> [<cauldron place>] | key escape | type <text> | wait <seconds> | screen | quit";

	/// <summary>Runs one command; returns false when the game should end.</summary>
	public static bool Run(string line, TextWriter output)
	{
		// The line is split into at most two pieces: the command word and everything after it. So
		// `type hello world` keeps "hello world" as one argument, and a null line is treated as
		// empty.
		string[] words = (line ?? string.Empty).Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		// A blank line does nothing and runs no frame.
		if (words.Length == 0) return true;
		string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
		switch (words[0].ToLowerInvariant())
		{
			case "tap":
				// An object counts only if it is active, its name matches without regard to case,
				// and no transform up its parent chain has a zero x or y scale. Among the matches
				// that carry a tk2dUIItem, the last one in Engine.Live order is tapped.
				var item = Engine.Live.Where(g => g.activeInHierarchy && Touchable(g) && string.Equals(g.name, argument, StringComparison.OrdinalIgnoreCase))
					.Select(g => g.GetComponent<tk2dUIItem>()).LastOrDefault(i => i != null);
				// The button may be on screen but its Click can still return false; that case gets
				// its own message so the two failures can be told apart.
				if (item == null) output.WriteLine("no button '" + argument + "' on screen");
				else if (!item.Click()) output.WriteLine("button '" + argument + "' does not react");
				break;
			case "touch":
				// A touch anywhere is sent to every active object as a finger-down and then a tap.
				Broadcast("OnFingerDown", new FingerDownEvent());
				Broadcast("OnTap", new TapGesture());
				break;
			case "drag":
				Drag(argument, output);
				break;
			case "key":
				if (argument.ToLowerInvariant() != "escape") output.WriteLine("only the escape (back) key is known");
				else Engine.PressKey(KeyCode.Escape);
				break;
			case "type":
				// The last active text field in Engine.Live order gets the whole argument, which
				// replaces its text.
				var input = Engine.Live.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<tk2dUITextInput>()).LastOrDefault(i => i != null);
				if (input == null) output.WriteLine("no text field on screen");
				else input.Text = argument;
				break;
			case "wait":
				float seconds;
				if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) output.WriteLine("wait <seconds>");
				else Engine.Run(seconds, FrameTime);
				// wait runs its frames through Engine.Run and returns here, so it skips the single
				// trailing frame that other actions get. A bad number prints the usage and still
				// reports whether a quit was requested.
				return !Engine.QuitRequested;
			case "screen":
				// screen only reads state, so it returns without running a frame.
				Screen(output);
				return true;
			case "quit":
				return false;
			default:
				output.WriteLine(Help);
				return true;
		}
		// Each action that falls out of the switch gets one frame, so the scripts react before the
		// next command is read.
		Engine.Frame(FrameTime);
		return !Engine.QuitRequested;
	}

	/// <summary>False when the object or a parent is scaled to nothing, so a touch can't hit it.</summary>
	static bool Touchable(GameObject go)
	{
		// The walk goes from the object up to the root; a zero x or y scale at any level makes the
		// object untouchable.
		for (Transform t = go.transform; t != null; t = t.parent)
			if (t.localScale.x == 0f || t.localScale.y == 0f) return false;
		return true;
	}

	static void Broadcast(string message, object gesture)
	{
		// ToList snapshots the active objects before any message goes out, so every message goes
		// to the set that was active at the start.
		foreach (GameObject go in Engine.Live.Where(g => g.activeInHierarchy).ToList())
			go.SendMessage(message, gesture, SendMessageOptions.DontRequireReceiver);
	}

	static void Drag(string argument, TextWriter output)
	{
		string[] parts = argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		GameController gc = GameController.Instance;
		// The stack word is mapped to its index 0-3, in the same order as the game's decks; an
		// unknown word or a missing word gives -1, which matches no card.
		int stack = parts.Length > 0 ? Array.IndexOf(new[] { "circle", "square", "triangle", "x" }, parts[0].ToLowerInvariant()) : -1;
		Card card = gc == null ? null : gc.flippedCards.FirstOrDefault(c => c.stackIndex == stack);
		if (card == null)
		{
			output.WriteLine("no face-up card on the " + (parts.Length > 0 ? parts[0] : "?") + " stack");
			return;
		}
		// A face-up card whose collider is disabled is locked and can't be dragged.
		if (!card.GetComponent<BoxCollider>().enabled)
		{
			output.WriteLine("the " + parts[0] + " card can't be picked up now");
			return;
		}
		// These are the x positions of the cauldron cards, left to right in playCards order.
		var cauldron = gc.playCards.Select(c => c.transform.position.x).ToList();
		// place is the insertion index among the cauldron cards; without it the card goes to the
		// right end.
		int place = parts.Length > 1 ? int.Parse(parts[1]) : cauldron.Count;
		GameObject dropArea = gc.interactionController.dropArea;
		// Example with cards at x -90 and 90: place 0 drops at -150, place 1 at the midpoint 0,
		// and place 2 or more at 150. An empty cauldron uses the drop area's own x.
		float x = cauldron.Count == 0 ? dropArea.transform.position.x
			: place <= 0 ? cauldron[0] - 60f
			: place >= cauldron.Count ? cauldron[cauldron.Count - 1] + 60f
			: (cauldron[place - 1] + cauldron[place]) / 2f;
		float y = dropArea.transform.position.y;

		// The gesture starts on the card itself; the later phases name the drop area as their
		// selection.
		Drag(ContinuousGesturePhase.Started, card.gameObject, card.transform.position);
		// The finger enters the cauldron on the right, then moves to the chosen place.
		Drag(ContinuousGesturePhase.Updated, dropArea, new Vector3(cauldron.Count == 0 ? x : cauldron.Max() + 60f, y, 0f));
		Drag(ContinuousGesturePhase.Updated, dropArea, new Vector3(x, y, 0f));
		Drag(ContinuousGesturePhase.Ended, dropArea, new Vector3(x, y, 0f));
	}

	static void Drag(ContinuousGesturePhase phase, GameObject selection, Vector3 position)
	{
		// Each phase is broadcast to every active object and then gets a frame, so one drag takes
		// four frames before Run adds its own.
		Broadcast("OnDrag", new DragGesture { Phase = phase, Selection = selection, Position = position });
		Engine.Frame(FrameTime);
	}

	/// <summary>The active scene, the texts, the buttons that react and the sprite names on screen.</summary>
	public static void Screen(TextWriter output)
	{
		var live = Engine.Live.Where(g => g.activeInHierarchy).ToList();
		output.WriteLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		// Empty texts are skipped, and line breaks print as " / " so each text stays on one output
		// line.
		foreach (var text in live.Select(g => g.GetComponent<tk2dTextMesh>()).Where(t => t != null && t.text.Length > 0))
			output.WriteLine("text " + text.name + ": " + text.text.Replace("\n", " / "));
		// A button is listed only when it passes the same scale check as tap and its BoxCollider
		// is enabled.
		output.WriteLine("buttons: " + string.Join(", ", live.Select(g => g.GetComponent<tk2dUIItem>())
			.Where(b => b != null && Touchable(b.gameObject) && b.GetComponent<BoxCollider>().enabled).Select(b => b.name)));
		// Sprite names are deduplicated, so a sprite shown many times is listed once.
		output.WriteLine("sprites: " + string.Join(", ", live.Select(g => g.GetComponent<tk2dBaseSprite>())
			.Where(s => s != null && s.CurrentSprite.name.Length > 0).Select(s => s.CurrentSprite.name).Distinct()));
		GameController gc = GameController.Instance;
		if (gc != null)
		{
			// A face-up card is marked locked when its collider is disabled, the same test that
			// Drag uses; cauldron cards are shown with their current value.
			output.WriteLine("face-up: " + string.Join(", ", gc.flippedCards.Select(c => c.cardString + (c.GetComponent<BoxCollider>().enabled ? "" : " (locked)"))));
			output.WriteLine("cauldron: " + string.Join(", ", gc.playCards.Select(c => c.cardString + "=" + c.value)));
		}
	}
}
