/////////////////////////////////////////////////////////////////////////////////////////
// Comment or uncomment the following value to turn on or off local debugging for this class
#define LOCAL_DEBUG_LOG

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

public class MonoBehaviourCrTrkBase : MonoBehaviour 
{
	/// <summary>
	/// Where and when a tracked coroutine was started, kept for reports.
	/// </summary>
	protected class CoroutineInfo
	{
		public CoroutineInfo(System.Diagnostics.StackFrame cFrame, float fStartTime)
		{
			P_cStackFrame = cFrame;
			P_fStartTime = fStartTime;
		}

		public StackFrame P_cStackFrame { get; private set; }
		public float P_fStartTime { get; private set; }

		public string GetCallingFunctionName()
		{
			return P_cStackFrame.GetMethod().DeclaringType +  "." + P_cStackFrame.GetMethod().Name;
		}

		public string GetCallingFileAndLine()
		{
			// File name and line are only filled in when the frame was captured with file info and
			// debug symbols are present.
			return P_cStackFrame.GetFileName() + "(" + P_cStackFrame.GetFileLineNumber() + ")";
		}
	}

	// any subclass can add to and remove items from these lists as they please...
	protected static List<IEnumerator> m_lstCoroutines = new List<IEnumerator>();
	/// <summary>
	/// Static, so one pair of lists is shared by every subclass and instance.
	/// </summary>
	protected static List<CoroutineInfo> m_lstCoroutineInfos = new List<CoroutineInfo>();

	/////////////////////////////////////////////////////////////////////////////////////////
	// And here's the code that you use for writing messages to the debug console. Builds
	// compiled without the LOCAL_DEBUG_LOG symbol defined will be completely stripped of
	// any message calls (due to the compiler conditional attribute)
	[ConditionalAttribute("LOCAL_DEBUG_LOG")]
	private void LOCALLOG(string strColour, string strLogMe)
	{
		StackFrame cFrame = new StackTrace(true).GetFrame(1); //0 is here, 1 is the calling function
		
		UnityEngine.Debug.Log("<color=" + strColour + ">[" + Time.unscaledTime +"] CrTrkBase." + cFrame.GetMethod().Name + "</color> " + strLogMe);
	}
}
