/*
 * Collects pending city events from a fixed set of services and plays them one at a time on the
 * player's own home screen. Initialize must run before the first Update, because it builds the
 * service list and a parallel list of last-check times that share indices. Each frame, once
 * tutorials are finished and no resume is in progress, services that are due are polled and new
 * events are merged into a sorted queue. When the home UI is idle, the queue is drained in order,
 * with each event's completion callback starting the next.
 */
using System.Collections.Generic;
using DataModelImplements;
using UnityEngine;

public class EventManager : MonoBehaviour
{
	private List<IEventTriggerable> triggerables;

	private List<long> lastCheckAt;

	private List<CityEvent> events;

	/// <summary>
	/// True from the start of a playback chain until its final callback, so Update never starts a
	/// second chain over a running one.
	/// </summary>
	private bool isPlayingEffect;
	
	public void Initialize()
	{
		triggerables = new List<IEventTriggerable>
		{
			G.navigationService,
			G.accountService,
			G.loginBonusService,
			G.objectiveService,
			G.playerCivilization,
			G.notificationService,
			G.battleRobService.BattleRobEventCheck,
			G.battleRobService.BattleRobLoadCheck,
			G.playerService
		};
		// One zero per service means a service is first checked as soon as the clock reads at
		// least its IntervalSeconds.
		lastCheckAt = new List<long>();
		foreach (IEventTriggerable _ in triggerables)
		{
			lastCheckAt.Add(0L);
		}
		events = new List<CityEvent>();
		isPlayingEffect = false;
	}

	private void Update()
	{
		if (UISceneManager.Instance.Current == null)
		{
			return;
		}
		if (Model.Instance.TutorialModel.Progress != TutorialModel.ProgressEnum.Finished || Model.Instance.D.PersonData.TechnologyTutorialProgress == TechnologyTutorialProgress.Started || Model.Instance.D.PersonData.GuideObjectiveTutorialProgress == GuideObjectiveTutorialProgress.Started)
		{
			return;
		}
		if (Model.Instance.IsResuming)
		{
			return;
		}
		CheckEvents();
		ExecuteEvent();
	}

	// 指定施設のリストのみチェックする
	public void CheckEventPlayerCivilization()
	{
		// Runs the check at once for PlayerCivilization entries, ignoring IntervalSeconds, and
		// restarts their interval timers.
		int count = triggerables.Count;
		for (int i = 0; i < count; i++)
		{
			PlayerCivilization triggerable = triggerables[i] as PlayerCivilization;
			if (triggerable == null)
			{
				continue;
			}
			CheckEventsCore(triggerable, i);
		}
	}
	
	// チェック対象となるイベント実装の持つチェック処理を実行する
	private void CheckEvents()
	{
		int i = 0;
		int count = triggerables.Count;
		for (; i < count; i++)
		{
			IEventTriggerable current = triggerables[i];
			// Example: with IntervalSeconds 30 and the last check at 1000, the service is skipped
			// until the clock reads 1030.
			if (G.Clock.Now - lastCheckAt[i] >= current.IntervalSeconds)
			{
				CheckEventsCore(current, i);
			}
		}
	}

	// イベントチェック処理の本体、重複を防ぐ
	private void CheckEventsCore(IEventTriggerable trig, int index)
	{
		// The check time is stamped before GetEvents, so a null result still waits out a full
		// interval.
		lastCheckAt[index] = G.Clock.Now;
		List<CityEvent> cityEvents = trig.GetEvents();
		if (cityEvents == null)
		{
			return;
		}
		List<CityEvent> newEvents = new List<CityEvent>();
		foreach (CityEvent cityEvent in cityEvents)
		{
			bool alreadyQueued = false;
			// Duplicates are compared only against the queue, so two equal events in one returned
			// list are both queued.
			foreach (CityEvent current in events)
			{
				if (current.Equals(cityEvent))
				{
					alreadyQueued = true;
					break;
				}
			}
			if (!alreadyQueued)
			{
				newEvents.Add(cityEvent);
			}
		}
		events.AddRange(newEvents);
		// Order comes from CityEvent's own comparison, and events[0] is played next.
		events.Sort();
	}

	// 実行するイベントを表示中・実行中でなければ
	private void ExecuteEvent()
	{
		UISceneNode current = UISceneManager.Instance.Current;
		if (events.Count == 0 || isPlayingEffect || UIHomeScene.HomeName != current.Name || !Home.HomeCtrl.Instance.IsMyHome || (Home.HomeCtrl.Instance.CurrentStatus != Home.HomeCtrl.Status.Home && Home.HomeCtrl.Instance.CurrentStatus != Home.HomeCtrl.Status.SelectBuilding) || current.Status != BasicUIState.Active || UISceneManager.Instance.State != UISceneManager.StateEnum.Idle || Game.IsRequiredReboot)
		{
			return;
		}
		isPlayingEffect = true;
		ExecuteEvent(delegate
		{
			isPlayingEffect = false;
		});
	}

	private void ExecuteEvent(System.Action callback)
	{
		UISceneNode current = UISceneManager.Instance.Current;
		if (events.Count == 0)
		{
			callback();
			return;
		}
		if (UIHomeScene.HomeName != current.Name || !Home.HomeCtrl.Instance.IsMyHome || (Home.HomeCtrl.Instance.CurrentStatus != Home.HomeCtrl.Status.Home && Home.HomeCtrl.Instance.CurrentStatus != Home.HomeCtrl.Status.SelectBuilding) || current.Status != BasicUIState.Active || UISceneManager.Instance.State != UISceneManager.StateEnum.Idle || Game.IsRequiredReboot)
		{
			callback();
			return;
		}
		CityEvent ev = events[0];
		ev.Execute(delegate
		{
			// Removes by value rather than at index 0, since checks in later frames may sort new
			// events ahead of the one playing.
			events.Remove(ev);
			// The chain ends, and the callback clears isPlayingEffect, when the queue is empty or
			// the home screen is no longer active and idle.
			ExecuteEvent(callback);
		});
	}
}
