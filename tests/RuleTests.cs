using UnityEngine;
using Xunit;

// The game's own rules, called in the example's loaded scene.
[Collection("scene")]
public class RuleTests
{
	class Receiver : MonoBehaviour
	{
		public int got;
		void OnGetFocus() { got++; }
	}

	// FocusManager: a frame's requests are decided together at the next frame, the highest wins; a holder is
	// only outranked; release by another object does nothing; Immediate is granted at once; Lock stops granting.
	[Fact]
	public void FocusGoesToTheHighestRequestOnly()
	{
		Receiver a = new GameObject("focus a").AddComponent<Receiver>(), b = new GameObject("focus b").AddComponent<Receiver>();
		FocusManager.ReleaseFocus();
		FocusManager.RequestFocus(a.gameObject, FocusPriority.normal);
		FocusManager.RequestFocus(b.gameObject, FocusPriority.gui);
		Engine.Frame();
		Assert.Equal((0, 1), (a.got, b.got));
		Assert.Equal(FocusPriority.gui, FocusManager.GetFocusPriority());
		FocusManager.RequestFocus(a.gameObject, FocusPriority.higher);
		FocusManager.ReleaseFocus(a.gameObject);
		Engine.Frame();
		Assert.Equal((0, FocusPriority.gui), (a.got, FocusManager.GetFocusPriority()));
		FocusManager.ReleaseFocus(b.gameObject);
		FocusManager.RequestFocus(a.gameObject, FocusPriority.Immediate);
		Assert.Equal(1, a.got);
		FocusManager.ReleaseFocus(null);
		FocusManager.Lock(true);
		FocusManager.RequestFocus(b.gameObject, FocusPriority.popup);
		Engine.Frame();
		FocusManager.Lock(false);
		Engine.Frame();
		Assert.Equal(1, b.got);
	}

	// Loca lookup: ids without a section are in Default, %BREAK% becomes a line break, unknown ids are marked.
	[Fact]
	public void LocaLooksUpIdsAndMarksUnknownOnes()
	{
		Assert.Equal("Day", LocaManager.GetString("LABEL_DAY"));
		Assert.Equal("Day", LocaManager.GetString("Default.LABEL_DAY"));
		Assert.Contains("\n", LocaManager.GetString("ADOPTION_SQUIRREL"));
		Assert.Equal("UNKNOWN_LOCA_Default.NO_SUCH_ID", LocaManager.GetString("NO_SUCH_ID"));
		Assert.False(LocaManager.Exists("NO_SUCH_ID"));
	}
}
