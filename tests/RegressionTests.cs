using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Faults that gave a wrong result in play, each caught where it showed.</summary>
public class RegressionTests : IDisposable
{
	Session s;

	public void Dispose() { s.Dispose(); }

	[Fact]
	public void ACubeRevealedOrThawedAgainPlaysItsFramesAndRandomBlocksTakeEveryColour()
	{
		s = Session.Returning(17);
		s.Play(18);
		CubeScript cube = s.Board.grid[0, 0];
		for (int i = 0; i < 2; i++)
		{
			cube.setRandom();
			cube.removeRandom();
			s.Run("wait 0.6");
			Assert.False(cube.ice.enabled);
			cube.setIce();
			cube.iceBreak();
			s.Run("wait 0.6");
			Assert.False(cube.ice.enabled);
		}
		HashSet<int> colours = new HashSet<int>();
		for (int i = 0; i < 40; i++)
		{
			cube.setRandom();
			cube.removeRandom();
			colours.Add(cube.num);
		}
		Assert.Equal(Enumerable.Range(1, G.maxColor), colours.OrderBy(c => c));
	}

	[Fact]
	public void NextFromAThreeColourStageShowsTheFourthColourButtonAgain()
	{
		s = Session.Returning(5);
		PlayerPrefs.SetInt("item_3", 2);
		s.Play(6);
		s.Run("click item_3");
		s.Tap(0, 9);
		Assert.Null(GameObject.Find("brick_4"));
		s.Run("click colorClose", "wait 0.5", "click item_3", "wait 0.5");
		for (int i = 0; i < 26 && Session.Parked("Panel_gameEnd"); i++) s.TapGroup(2, null, true);
		s.Run("wait 30", "click nextBtn", "wait 6");
		Assert.Equal(4, G.maxColor);
		s.Run("click item_3");
		s.Tap(0, 9);
		Assert.NotNull(GameObject.Find("brick_4"));
		Assert.Null(GameObject.Find("brick_5"));
	}

	[Fact]
	public void RetryLeavesOnlyTheNewBoardsLockImages()
	{
		s = Session.Returning(150);
		s.Play(151);
		s.Run("wait 110", "click retryBtn", "wait 6");
		Assert.Equal(8, Session.Find("parent").transform.Cast<Transform>().Count(t => t.name == "cube_Lock"));
	}
}
