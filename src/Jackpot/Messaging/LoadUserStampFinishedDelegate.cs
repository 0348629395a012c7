/*
 * Declares LoadUserStampFinishedDlegate, a callback that receives a loaded Stamp list.
 */
using System.Collections.Generic;

namespace Jackpot.Messaging
{
	public delegate void LoadUserStampFinishedDlegate(List<Stamp> list);
}
