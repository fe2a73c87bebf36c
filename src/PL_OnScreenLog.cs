/*
 * Calls to Add are removed at compile time, arguments included, unless PL_ONSCREENLOG_ACTIVE is
 * defined where the call is made.
 */
using UnityEngine;
using System.Diagnostics;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;


public class PL_OnScreenLog : MonoBehaviour
{
	public int m_MaxLines = 16;
	public int m_FontSize = 24;
	public bool m_DrawSelf;


	[Conditional("PL_ONSCREENLOG_ACTIVE")]
	public static void Add(string msg)
	{
	}
}
