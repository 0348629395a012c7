// Stand-in for the game's API server: the daily login bonus, which /account/login carries and
// /login_bonus/shuffle gives when the bonus screen opens with none fetched, each computed from the
// player's state. A game day is the client's (TimeUtil.TotalDaysInAoeTime, rolling at 05:00 UTC);
// the days in a row count the game days the player logged in on one after another. No master table
// holds the bonus, so its rules are the stand-in's own, here: from the game day after the account
// was made, the first login of each day shuffles the boxes (the same for a player and day) and puts
// the first of them, as many as the chances, in the present box; the day's later asks get that
// bonus again (the client shows a day's bonus once).
using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;

namespace GameServer
{
	sealed partial class Player
	{
		public int LoginDay, DaysInARow;
		public LoginBonusInitialInfo LoginBonus;
	}

	public sealed partial class Server
	{
		const int LoginBonusChances = 1, LoginBonusReason = 120;
		static readonly GameElement[] loginBonusBoxes = {
			new GameElement(GameElementType.money, 0, 10), new GameElement(GameElementType.food, 0, 100), new GameElement(GameElementType.wood, 0, 100),
		};

		void LoginBonusPaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			api.Add("login_bonus/shuffle", call => new LoginBonusShuffleResponse(LoginBonusOf(call.Player), call.Player.Rewards).Serialize());
		}

		// The day's bonus (none on the day the account was made), counting the day in.
		LoginBonusInitialInfo LoginBonusOf(Player p)
		{
			int today = TimeUtil.TotalDaysInAoeTime(Now);
			if (p.LoginDay != today) p.DaysInARow = p.LoginDay == today - 1 ? p.DaysInARow + 1 : 1;
			p.LoginDay = today;
			if (today == TimeUtil.TotalDaysInAoeTime(p.CreatedAt)) return new LoginBonusInitialInfo(p.DaysInARow, null, 0, new List<GameElement>());
			if (p.LoginBonus != null && p.LoginBonus.last_bonus_aoe_date == today) return p.LoginBonus;
			var random = new Random(p.Id * 100003 + today);
			List<GameElement> boxes = loginBonusBoxes.OrderBy(b => random.Next()).ToList();
			foreach (GameElement b in boxes.Take(LoginBonusChances))
				p.Rewards.Insert(0, new PersonReward(++lastRewardId, b.game_element_type, b.element_m_id, b.amount, LoginBonusReason, null, Now, null, null));
			return p.LoginBonus = new LoginBonusInitialInfo(p.DaysInARow, today, LoginBonusChances, boxes);
		}
	}
}
