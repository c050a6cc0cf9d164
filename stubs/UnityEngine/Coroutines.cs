// Stand-in for Unity's coroutine types (Unity engine): Coroutine handles and the yield instructions the game waits on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mb;
		internal string method;
		internal IEnumerator first;
		internal List<IEnumerator> stack = new List<IEnumerator>();
		internal bool done;
		internal object wait;
		internal int frame;
		internal float until;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
