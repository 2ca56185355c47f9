/*
 * Animator state that runs game setup on entry. In player builds it loads Notify settings from
 * resources, then it hooks unhandled exceptions so that any logged exception aborts the app, and
 * finally it fires ExitState so the state machine moves on.
 */
using System.Text;
using RENNOTIA.Core;
using RENNOTIA.GameDebug;
using RENNOTIA.Nullpoint.Core;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace RENNOTIA.Nullpoint.States
{
	public class InitializeGameState : BaseState
	{
		/// <summary>
		/// Called when entering a state.
		/// </summary>
		/// <param name="animator">Source animator.</param>
		/// <param name="stateInfo">Current state.</param>
		/// <param name="layerIndex">Layer index.</param>
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateEnter(animator, stateInfo, layerIndex);

			Initialize();
		}

		private void InitErrorHandling()
		{
			RENNOTIA.GameDebug.LogCallbackManager.AddUnhandledExceptionHandler(OnExceptionLogged);
		}

		private void OnExceptionLogged(LogEventArgs args)
		{
			// Each unhandled exception passes its stack trace and message to Abort, together with
			// Quit.
			NullpointApp.Abort(NullpointApp.Quit, args.StackTrace, args.Condition);
		}

		private void InitNotify()
		{
			// Editor sessions skip Notify setup entirely.
			if(!Application.isEditor)
			{
				NotifyManager.InitFromResources("NotifySettings");

				StringBuilder sb = new StringBuilder("Loading Config Data for Notify")
					.AppendLine()
					.AppendFormat("Minimum Notify Severity: \"{0}\"", NotifyManager.MinimumSeverity)
					.AppendLine()
					.AppendLine("Overrides:");

				foreach(var v in NotifyManager.MinimumSeverityOverrides)
				{
					sb.AppendFormat("[{0}] -> {1}\n", v.Key, v.Value);
				}
			}
		}

		private void Initialize()
		{
			InitNotify();
			InitErrorHandling();

			// The trigger fires only after both setups, so later states run with the exception
			// handler already in place.
			GameStateMachine.Instance.SetTrigger(GameTrigger.ExitState);
		}
	}
}
