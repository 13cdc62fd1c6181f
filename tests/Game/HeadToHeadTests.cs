using System;
using System.Collections.Generic;
using System.Linq;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using Selrolor.Tests.Clans;
using TdF.Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Selrolor.Tests.ServerFixture;

namespace Selrolor.Tests.Game
{
	/// Job M9 between players of one server, each on his own device (with G2, C3 and C12): a match waits on the server for the
	/// rival, who plays it back on his turn against the player's own team; the player's fans go on his clan's board.
	public class HeadToHeadTests : IDisposable
	{
		private const string Rivals = "LeaguesScreen/headToHeadLeaguesScreenRivals/";

		private readonly ClubsServer server = new ClubsServer();

		public void Dispose()
		{
			server.Dispose();
		}

		private static BelviniaManager Manager
		{
			get { return Singleton<BelviniaManager>.Instance; }
		}

		/// The game started anew on a device (a new one, or one that played before), past the one-on-one lesson, on the leagues.
		private static void LeaguesOn(string device)
		{
			BootTests.NewProcess();
			Clans.Game.BootOn(device);
			TutorialData lesson = Singleton<GameDataManager>.Instance.TutorialState.GetTutorialOfType(TutorialType.ONE_ON_ONE);
			while (!lesson.IsFinished())
				lesson.NextStep();
			EventTests.Tap("MainScreen/LeaguesButton");
			EventTests.Until(() => Manager.AllLeaguesDataInitialized() && Manager.AllHeadToHeadDataInitialized());
			Engine.RunFrames(10);
		}

		/// The Rivals tab: the turns' headings and the rivals' names.
		private static List<string> RivalsTab()
		{
			EventTests.Tap("LeaguesScreen/headToHeadLeaguesScreenRivalsButton");
			return EventTests.Find(Rivals + "scrollviewParent").Cast<Transform>()
				.Select(r => r.GetComponent<Text>() != null ? r.GetComponent<Text>().text : r.Find("nameLabel").GetComponent<TMP_Text>().text).ToList();
		}

		/// The match played from a Play button to its result on the leagues; the rival's team in the race.
		private static TeamData PlayMatch(string playButton)
		{
			EventTests.Tap(playButton);
			GameplayController race = EventTests.RaceStarted();
			HeadToHeadRivalData rival = Manager.GetCurrentHeadToHeadRival();
			TeamData rivalTeam = race.Teams.Single(t => t.Data.IsHeadToHeadRival).Data;
			EventTests.FinishRace(race);
			EventTests.Until(() => EventTests.Find("InfoModal").gameObject.activeSelf);
			Assert.Contains(rival.Name, EventTests.Text("InfoModal/titleLabel"));
			EventTests.Tap("InfoModal/confirmButton");
			return rivalTeam;
		}

		private static string Name
		{
			get { return Singleton<PlayerProfile>.Instance.UniqueTeamName; }
		}

		[Fact]
		public void M9_APlayerPlaysAnotherWhoPlaysTheMatchBackAgainstHisTeamOnHisTurn()
		{
			// B plays first, a made-up rival as nobody else is in the leagues; now he is in them, and his team is saved.
			LeaguesOn(null);
			string deviceB = PlayerPrefs.FilePath, nameB = Name;
			EventTests.Until(() => UnityEngine.Object.FindObjectOfType<HeadToHeadLeaguesScreenPlay>().IsRivalSelected());
			PlayMatch("LeaguesScreen/headToHeadLeaguesScreenPlay/playButton");
			Assert.Null(Manager.GetCurrentRivalsData().Single().ProfileId);

			// A, in a clan, is given B as his rival and races B's own riders.
			LeaguesOn(null);
			string deviceA = PlayerPrefs.FilePath, nameA = Name;
			Profile a = Singleton<PlayerProfile>.Instance.GetProfile();
			Clan clan = Clans.Game.NewClan(a, "ALPHA", "FRA");
			PlayerStateData stateA = Singleton<GameDataManager>.Instance.PlayerStateData;
			EventTests.Until(() => EventTests.Text("LeaguesScreen/headToHeadLeaguesScreenPlay/nameLabel") == nameB);
			TeamData raced = PlayMatch("LeaguesScreen/headToHeadLeaguesScreenPlay/playButton");
			Assert.Null(raced.StaticData);
			Assert.Equal(nameB, raced.Name);
			Assert.Equal(5, raced.Cyclists.Count);
			int fansA = Singleton<PlayerProfile>.Instance.GetLeagueScore();
			string figuresA = "Team: " + stateA.GetBestTeamLevel() + ", Bike: " + stateA.GetBestTeamBikeLevel();
			List<int> ridersA = stateA.TeamDataList.OrderByDescending(t => t.GetValue()).First().Cyclists.ConvertAll(c => c.StaticData.CyclistId);

			// After a restart A still waits for B.
			LeaguesOn(deviceA);
			Assert.Equal(new[] { "Rival's turn", nameB }, RivalsTab());
			Assert.False(EventTests.Find(Rivals + "scrollviewParent/Rival0/playButton").GetComponent<Button>().interactable);

			// B hears of it: A, with his figures, on his turn; he plays it back against A's riders and gets his result.
			LeaguesOn(deviceB);
			Assert.Equal("1", EventTests.Text("LeaguesScreen/headToHeadLeaguesScreenRivalsButton/Badge/rivalsNotificationCountLabel"));
			Assert.Equal(new[] { "Your turn", nameA }, RivalsTab());
			Assert.Matches("^" + figuresA + "\n.*, Fans: " + fansA + "$", EventTests.Text(Rivals + "scrollviewParent/Rival0/paramsLabel"));
			raced = PlayMatch(Rivals + "scrollviewParent/Rival0/playButton");
			Assert.Equal(nameA, raced.Name);
			Assert.Equal(ridersA, raced.Cyclists.ConvertAll(c => c.StaticData.CyclistId));
			Assert.Empty(RivalsTab());

			// Neither list keeps the match; A's fans are on his clan's own board, which the clans' leaderboard sums.
			LeaguesOn(deviceA);
			Assert.Empty(RivalsTab());
			Assert.True(EventTests.Find(Rivals + "noRivalInfoText").gameObject.activeSelf);
			Assert.Equal(fansA, Send(Registry.ScoreRequestFactory.PrepareGetScoreRequest(clan.Id, a.Id)).Value);
			Assert.Equal(fansA, Send(Registry.ClanLeaderboardRequestFactory.PrepareGetClanScoreRequest(clan.Id)).Value);
		}

		[Fact]
		public void ALoadedMatchIsThePlayersTurnWhenSentToHimHisRivalsWhenHeSentItAndDropsOutWhenItExpires()
		{
			LeaguesOn(null);
			string device = PlayerPrefs.FilePath, player = Singleton<PlayerProfile>.Instance.GetProfile().Id;
			Clans.Game.AsOtherPlayer(() => {
				Profile rui = Clans.Game.NewPlayer("Rui"), sam = Clans.Game.NewPlayer("Sam");
				foreach (var match in new[] { Tuple.Create(rui.Id, player, 10), Tuple.Create(player, sam.Id, 24 * 60) })
					Send(Registry.MessageRequestFactory.PrepareSendMessageRequest(new MessageCreation { SenderProfileId = match.Item1, Destination = match.Item2,
						Body = "HeadToHead", Expires = DateTime.UtcNow.AddMinutes(match.Item3) }));
				return sam;
			});

			LeaguesOn(device);
			Assert.Equal(new[] { "Rui:True", "Sam:False" }, Manager.GetCurrentRivalsData().Select(r => r.Name + ":" + r.MatchData.IsPlayerTurn()).OrderBy(n => n));
			Assert.Equal(1, Manager.GetHeadToHeadMatchesAwaiting());
			float step = Engine.Step;
			try
			{
				Engine.Step = 60f;
				Engine.RunFrames(15);
			}
			finally
			{
				Engine.Step = step;
			}
			Assert.Equal(new[] { "Sam" }, Manager.GetCurrentRivalsData().Select(r => r.Name));
		}
	}
}
