// Multiplayer on the Photon stand-in: each job against a relay started in the test,
// the other player being a Peer that speaks the relay's protocol by hand.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Xunit;

public class MultiplayerTests : IDisposable
{
	/// <summary>
	/// Port 0 is passed in, so the tests never hard-code a port: they read relay.Port only after
	/// Start, for the environment variable and for every Peer.
	/// </summary>
	readonly Relay relay = new Relay(0);
	/// <summary>
	/// These steps clear the tutorial gate: before them the multiplayer button shows the tutorials
	/// tip, and after them it opens the bet screen, as the first test checks.
	/// </summary>
	static readonly string[] Tips = { "wait 1", "call SinglePlayerPane.onSinglePlayerEnter", "call SinglePlayerPane.onSinglePlayerEnter",
		"call SinglePlayerPane.onSinglePlayerEnter", "call SinglePlayerPane.onSinglePlayerExit", "call GarageManager.onEnter",
		"call TutorialManager.onCloseBtn", "call GarageManager.onExit" };
	const string Start = "call SinglePlayerPane[MultiCarSelectPanel].onMultiplayerStart";

	public MultiplayerTests()
	{
		_ = TestHost.Web; // its set-up first: it sets the relay port to none
		relay.Start();
		// The variable is set only after TestHost.Web and relay.Start have run, so it carries the
		// relay's actual port and nothing resets it later.
		Environment.SetEnvironmentVariable("PHOTON_RELAY_PORT", relay.Port.ToString());
	}

	public void Dispose()
	{
		// The disconnect runs only while connected, so a test that never reached the relay still
		// tears down. The port is then set back to the value that the last test uses to make the
		// connection fail.
		if (PhotonNetwork.connected)
			PhotonNetwork.Disconnect();
		relay.Stop();
		Environment.SetEnvironmentVariable("PHOTON_RELAY_PORT", "1");
	}

	// Another player: one JSON object a line each way; messages not asked for yet are kept.
	sealed class Peer : IDisposable
	{
		readonly TcpClient tcp = new TcpClient();
		readonly StreamReader reader;
		/// <summary>
		/// This holds messages that arrived while Next was waiting for a different one, kept in
		/// arrival order.
		/// </summary>
		readonly List<JsonObject> kept = new List<JsonObject>();
		readonly string name, lobby;

		public Peer(int port, string name, string lobby = "")
		{
			tcp.Connect("127.0.0.1", port);
			// A ReadLine that gets nothing for 5 seconds throws, so an Expect that waits for a
			// message that never comes fails the test instead of hanging.
			tcp.ReceiveTimeout = 5000;
			reader = new StreamReader(tcp.GetStream());
			this.name = name;
			this.lobby = lobby;
			// The constructor does not return until the relay has answered the hello with a
			// welcome, so a Peer is always registered in its lobby before the test uses it.
			Send("{'op':'hello','name':'" + name + "','lobby':'" + lobby + "'}");
			Expect("welcome");
		}

		/// <summary>
		/// Single quotes are swapped for double quotes, which lets tests write JSON inside C#
		/// strings. The newline ends the message, since the relay reads one object per line.
		/// </summary>
		public void Send(string json) { tcp.GetStream().Write(Encoding.UTF8.GetBytes(json.Replace('\'', '"') + "\n")); }

		public JsonObject Expect(string op) { return Next(m => (string)m["op"] == op); }

		JsonObject Next(Predicate<JsonObject> match)
		{
			// Find returns the oldest kept match, so repeated Expects of the same op get the
			// messages in the order they came.
			JsonObject m = kept.Find(match);
			if (m != null && kept.Remove(m))
				return m;
			// Each message that does not match is kept for a later call. If the relay closes the
			// connection, ReadLine returns null and the parse throws.
			while (!match(m = JsonNode.Parse(reader.ReadLine()).AsObject()))
				kept.Add(m);
			return m;
		}

		// Returns once the relay has handled (and passed on) everything sent before.
		public void Sync() { Send("{'op':'lobby','lobby':'" + lobby + "'}"); Expect("joinedLobby"); }

		// create, join or random, with this player's name (as the PUN stand-in sends it); the answer: joined or failed.
		public JsonObject Join(string op, string room = "", int max = 5, string visible = "true")
		{
			Send("{'op':'" + op + "','name':'" + name + "','room':'" + room + "','maxPlayers':" + max + ",'open':true,'visible':" + visible + ",'props':{}}");
			// The answer is the first message that carries a "re" field, whether it reports joined
			// or failed; other traffic stays kept.
			return Next(m => m["re"] != null);
		}

		public void Dispose() { tcp.Close(); }
	}

	// Steps the game until what another player sent has come (the network runs in real time, the game in simulated time).
	static void Until(Func<bool> arrived)
	{
		// The deadline is 5 seconds of real time. The loop sleeps 2 ms between simulated steps of
		// 0.02 s, so network messages have time to land between frames.
		for (DateTime end = DateTime.Now.AddSeconds(5); !arrived() && DateTime.Now < end; Thread.Sleep(2))
			TestHost.Run("wait 0.02");
		// The condition is checked once more after the loop, so a timeout fails here with a plain
		// assertion.
		Assert.True(arrived());
	}

	// A saved player past the tutorial gate, at the car select of the 10,000 CP bet (lobby "betSma").
	static void AtCarSelect(string user)
	{
		TestHost.StartGame(user);
		TestHost.Run(Tips);
		// onBetSmall is what puts the player in lobby "betSma" with a bet of 10,000.
		TestHost.Run("call MultiplayerPan.onMultiplayerBtn", "wait 0.5", "call BetManager.onBetSmall", "wait 0.5");
	}

	[Fact]
	public void TheMultiplayerButtonWaitsForTheTipsThenABetPicksItsLobbyAndTheStartChecksTheCp()
	{
		TestHost.StartGame("ann");
		TestHost.Run("wait 1", "call MultiplayerPan.onMultiplayerBtn", "wait 0.5");
		Assert.Contains("PLEASE GO THROUGH ALL INGAME AND UI TUTORIALS", TestHost.Screen());
		TestHost.Run(Tips);
		TestHost.Run("call MultiplayerPan.onMultiplayerBtn", "wait 0.5");
		Assert.Contains("[BetTitle] PLACE YOUR BET", TestHost.Screen());
		TestHost.Run("call BetManager.onBetNormal", "wait 0.5");
		// The normal bet gives lobby "betNrm" and 25,000, against the 10,000 of the small bet.
		Assert.Equal(("betNrm", 25000), (PhotonNetwork.lobby.Name, RaceInfo.betAmount));
		Assert.Contains("MULTIPLAYER: SELECT YOUR CAR", TestHost.Screen());
		CarInfo.cpAvailable = 25000; // spent meanwhile: the bet must be less than the CP
		TestHost.Run(Start, "wait 0.5");
		Assert.Contains("NOT ENOUGH CP TO PLACE BET.", TestHost.Screen());
		// The refused Start must also leave the player outside any room.
		Assert.False(PhotonNetwork.inRoom);
	}

	[Fact]
	public void MatchmakingCountsThePlayersTheMasterKicksAndAloneItGivesUpAfter80Seconds()
	{
		AtCarSelect("ann");
		TestHost.Run(Start, "wait 0.5");
		// The 5 is the room's maximum, which matches the default max of 5 that Peer.Join sends.
		Assert.Contains("JOINING ROOM: 1/5", TestHost.Screen());
		using Peer rex = new Peer(relay.Port, "rex", "betSma");
		// The random join lands in ann's room because both are in lobby "betSma". With ann as
		// master, her screen shows a kick button beside rex.
		rex.Join("random");
		Until(() => PhotonNetwork.room.playerCount == 2);
		TestHost.Run("wait 0.2");
		Assert.Contains("JOINING ROOM: 2/5", TestHost.Screen());
		Assert.Contains("[LobbyPlayer1Name] rex - WAITING\n[LobbyPlayer1Kick] KICK", TestHost.Screen());
		TestHost.Run("call PlayerDisplayNode[LobbyPlayer1].onKickBtn");
		// The kick reaches rex as a "left" message.
		rex.Expect("left");
		Until(() => PhotonNetwork.room.playerCount == 1);
		// 80 simulated seconds alone in the room is enough to end matchmaking with no match.
		TestHost.Run("wait 80");
		Assert.Contains("NO MATCH FOUND, PLEASE TRY AGAIN LATER.", TestHost.Screen());
		Assert.False(PhotonNetwork.inRoom);
	}

	[Fact]
	public void TheRaceLoadsWhenTheRoomIsClosedAWreckCreditsItsKillerAndTheLastOneInTheRoomWinsThePrize()
	{
		AtCarSelect("ann");
		using Peer rex = new Peer(relay.Port, "rex", "betSma");
		// rex creates the room first, so ann's Start joins rex's room "r".
		rex.Join("create", "r");
		TestHost.Run(Start, "wait 0.5");
		// Each property value is sent as a type tag with its value: "b" for a bool, and elsewhere
		// "s" for a string, "i" for an int, "f" for a float and "o" for an array.
		rex.Send("{'op':'pprops','actor':1,'props':{'isSceneLoaded':['b',true],'isCarSpawned':['b',true]}}");
		// Closing the room is what starts the race load; Until waits until ann's client has seen
		// the room closed.
		rex.Send("{'op':'room','open':false}");
		Until(() => !PhotonNetwork.room.open);
		TestHost.Run("wait 1");
		Assert.True(StageMaster.current.isMultiplayer);
		// The instantiate that rex receives carries ann's name in its data.
		Assert.Equal("['s','ann']".Replace('\'', '"'), rex.Expect("inst")["data"][1][2].ToJsonString());
		TestHost.Run("wait 4");
		Assert.True(PlayerCar.instance.isReadyToPlay);

		// This RPC names ann as the wrecker, so her kill count goes up and her screen credits the
		// wreck to her.
		rex.Send("{'op':'rpc','view':1,'method':'broadcastWreck','args':['o',[['s','ann']]]}");
		Until(() => MultiplayerFinish.PlayerKilled == 1);
		Assert.Contains("YOU WRECKED rex", TestHost.Screen());
		// Closing rex's socket takes him out of the room, which leaves ann as the last one in and
		// the winner.
		rex.Dispose();
		Until(() => PhotonNetwork.room.playerCount == 1);
		TestHost.Run("wait 0.2");
		Assert.Contains("[FinishTagText] FINISHED!", TestHost.Screen());
		Assert.Contains("[RankName0] ann", TestHost.Screen());
		Assert.Equal(0, MultiplayerFinish.PlayerRank);

		// Nine simulated seconds bring up the prize screens.
		TestHost.Run("wait 5", "wait 4");
		Assert.Contains("[MultiKillPrize] 10,000CP", TestHost.Screen());
		Assert.Contains("[MultiPrizeMoney] 50,000CP", TestHost.Screen());
		Assert.Contains("DAILY RANK: 1", TestHost.Screen());
		Assert.Equal((1, 1, 1), (MissionGrid.list_dailymissionVar[MissionGrid.DailyMultiplayerPlayed],
			MissionGrid.list_dailymissionVar[MissionGrid.DailyOpponentDestroyed], MissionGrid.list_missionVar[MissionGrid.MulPlayerOpponentCarDestroyed]));
		int cp = CarInfo.cpAvailable;
		// The bound is 60,000, less the 10,000 bet, plus the 10,000 kill prize and the 50,000
		// prize money shown above.
		Assert.True(cp >= 60000 - 10000 + 60000, "credited: " + cp);
		TestHost.Restart();
		// Restarting checks that the CP and the ranked win are saved, not just held in memory.
		Assert.Equal((cp, 1, 0), (CarInfo.cpAvailable, RaceInfo.rankedWin, RaceInfo.rankedLoss));
	}

	// Backing out of matchmaking leaves no bet behind, and a single-player run while connected loads the race once.
	[Fact]
	public void AfterBackingOutASingleRaceWhileConnectedIsNotChargedAndLoadsOnce()
	{
		AtCarSelect("ann");
		// This backs out of matchmaking before any race starts.
		TestHost.Run(Start, "wait 0.5", "call MultiplayerPan.leaveRoomNoKick", "call LoadingScreen.onBackBtn", "wait 0.5");
		int cp = CarInfo.cpAvailable;
		TestHost.Run("call CourseSelectHelper.onInfiniteRunBtn", "wait 2");
		Assert.Equal(cp, CarInfo.cpAvailable);
		// Exactly one "connected" line in the log shows the single-player run did not open the
		// connection again.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(TestHost.Log(), "photonMain connected"));
	}

	[Fact]
	public void ChatLinesReachEveryoneInTheRoom()
	{
		AtCarSelect("ann");
		using Peer rex = new Peer(relay.Port, "rex", "betSma");
		rex.Join("create", "r");
		TestHost.Run(Start, "wait 0.5", "input InputChat hello", "call PhotonChat.sendChatToAll");
		// ann's chat line goes out as a SendChatMessage RPC.
		Assert.Equal("SendChatMessage", (string)rex.Expect("rpc")["method"]);
		rex.Send("{'op':'rpc','view':2,'method':'SendChatMessage','args':['o',[['s','hi ann']]]}");
		// The chat panel must show both lines in order: ann's own line and rex's reply.
		Until(() => TestHost.Screen().Contains("[ChatText] [ann] hello\n[rex] hi ann"));
	}

	// Start slots go by order of joining: when an earlier player leaves, the later ones move up, so the next to join
	// takes a slot of its own.
	[Fact]
	public void WhenAnEarlierPlayerLeavesTheLaterOnesMoveUpASlot()
	{
		using Peer rex = new Peer(relay.Port, "rex", "betSma"), sam = new Peer(relay.Port, "sam", "betSma");
		rex.Join("create", "slots");
		sam.Join("random");
		// Both peers are already in the room, so ann's random join makes her the third player, in
		// slot 2.
		AtCarSelect("ann");
		TestHost.Run(Start, "wait 0.5");
		Assert.Equal(("slots", 2), (PhotonNetwork.room.name, PhotonMain.mPlayerId));
		sam.Send("{'op':'leave'}");
		Until(() => PhotonNetwork.room.playerCount == 2);
		// With sam gone, ann moves up from slot 2 to slot 1.
		Assert.Equal(1, PhotonMain.mPlayerId);
	}

	[Fact]
	public void AnInvitationByNameBringsThePlayerIntoTheHiddenRoomAndAnUnknownNameIsReported()
	{
		AtCarSelect("ann");
		using Peer rex = new Peer(relay.Port, "rex", "betNrm");
		// Inviting an unknown name is reported on screen.
		TestHost.Run("call MultiplayerPan.onEnterFriendInvite", "input InputInviteName nobody", "call InviteMenu.createRoomForInvite");
		Until(() => TestHost.Screen().Contains("nobody IS NOT ONLINE TO RECEIVE THE INVITE"));
		TestHost.Run("call MultiplayerPan.leaveRoomNoKick", "wait 0.5", "input InputInviteName rex", "call InviteMenu.createRoomForInvite", "wait 0.5");
		JsonObject pm = rex.Expect("pm");
		// The invite ann sends carries her new room's name and the 10,000 bet of her lobby.
		Assert.Equal("ann ['o',[['s','ann123'],['i',0],['i',10000],['i',0]]]".Replace('\'', '"'), pm["from"] + " " + pm["msg"].ToJsonString());

		TestHost.Run("call MultiplayerPan.leaveRoomNoKick", "wait 0.5");
		// The room is hidden, so ann can reach it only through the invitation, which names room
		// "456" and a bet of 25,000.
		rex.Join("create", "456", 5, "false");
		rex.Send("{'op':'pm','to':'ann','msg':['o',[['s','456'],['i',1],['i',25000],['i',0]]]}");
		Until(() => TestHost.Screen().Contains("RECEIVED MULTIPLAYER INVITATION\nFROM: rex"));
		TestHost.Run("call MultiplayerPan.onAcceptRequest", "wait 0.5");
		Assert.Equal("ann", (string)rex.Expect("playerJoined")["name"]);
		// Accepting the invitation takes the room name and the bet from the invitation.
		Assert.Equal(("456", 25000), (PhotonNetwork.room.name, RaceInfo.betAmount));
	}

	[Fact]
	public void AnInfiniteRunWhileConnectedJoinsARoomAndSharesItsRoadPosition()
	{
		TestHost.StartGame("ann");
		using Peer rex = new Peer(relay.Port, "rex", PhotonNetwork.lobby.Name);
		rex.Join("create", "road");
		rex.Send("{'op':'room','props':{'roomPos':['f',1500]}}");
		// Sync makes sure the relay has stored roomPos before ann's client goes looking for a
		// room.
		rex.Sync();
		// A fixed seed makes the start position repeatable within the checked range.
		UnityEngine.Random.seed = 1;
		TestHost.Run("wait 1", "call SinglePlayerPane.onSinglePlayerEnter", "call CourseSelectHelper.onEnter", "call CourseSelectHelper.onInfiniteOnlineBtn", "wait 2");
		Assert.Equal("road", PhotonNetwork.room.name);
		float start = InfinityOnlineManager.currentRoomPos;
		Assert.InRange(start, 1400, 2500);
		// ann's car is instantiated within 1 unit of the room position.
		Assert.InRange((float)rex.Expect("inst")["pos"][1][2], start - 1, start + 1);
		TestHost.Run("wait 8"); // the room's position follows the furthest car, every 3 s
		// The first room update repeats the start position; a later one must be further along.
		Assert.Equal(start, (float)rex.Expect("room")["props"]["roomPos"][1]);
		Assert.True((float)rex.Expect("room")["props"]["roomPos"][1] > start);
	}

	[Fact]
	public void WithNoRelayTheMultiplayerButtonGivesTheNoConnectionTip()
	{
		// Setting this before StartGame makes the client's connection attempt fail.
		Environment.SetEnvironmentVariable("PHOTON_RELAY_PORT", "1");
		TestHost.StartGame("ann");
		TestHost.Run(Tips);
		// The failure stays hidden until the multiplayer button is pressed, and then it replaces
		// the bet screen.
		Assert.DoesNotContain("UNABLE TO CONNECT", TestHost.Screen());
		TestHost.Run("call MultiplayerPan.onMultiplayerBtn", "wait 0.5");
		Assert.Contains("UNABLE TO CONNECT TO THE MULTIPLAYER SERVER", TestHost.Screen());
		Assert.DoesNotContain("PLACE YOUR BET", TestHost.Screen());
	}
}
