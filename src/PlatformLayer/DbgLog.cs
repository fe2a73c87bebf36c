/*
 * Sends debug text to the Unity console, optionally with a coloured prefix holding the unscaled
 * time and the calling method, found by stepping a fixed number of stack frames up. Most public
 * methods are Conditional on their own compile symbol, so calls to them disappear from builds that
 * lack it. Every public method forwards to a private _Runtime wrapper, and those wrappers are
 * Conditional on PL_DBGLOG_ACTIVE. A line therefore prints only when both its category symbol and
 * PL_DBGLOG_ACTIVE are defined. Both formatters build their text in one shared StringBuilder and
 * end in WriteLineToLog.
 */
using System;
using System.Diagnostics;
using System.Text;
using Debug = UnityEngine.Debug;

namespace PlatformLayer
{
	public static class DbgLog
	{
        /// <summary>
        /// Inserted as-is into a Unity rich-text color tag, so a colour name or a hex value such as
        /// the category defaults below both work.
        /// </summary>
        public const string k_strDefaultLogColour = "white";

        /// <summary>
        /// One builder is shared by both formatters to avoid allocating a new one per line; each
        /// formatter clears it by setting Length to 0 before appending.
        /// </summary>
        private static StringBuilder s_cStringBuilder;
        static DbgLog()
        {
            // 512 is only the starting capacity; a longer message makes the builder grow.
            s_cStringBuilder = new StringBuilder(512);
        }

        /// <summary>
        /// Writes the text unchanged, with no colour tag, time or caller.
        /// </summary>
        [Conditional("PL_DBGLOG_ACTIVE")]
        public static void Log(string strOutput)
        {
            _WriteLine_Runtime(strOutput);
        }

        /// <summary>
        /// Prefixes the time and Class.Method of the caller, without file or line. Depth 3 names
        /// this method's direct caller. A helper that wraps this method should pass true so that
        /// depth 4 skips the helper and names whoever called it.
        /// </summary>
        [Conditional("PL_DBGLOG_ACTIVE")]
        public static void LogFunctionInfo(string strOutput = "", string strColour = k_strDefaultLogColour, bool bCallingFromAnotherLogFunction = false)
        {
            if (bCallingFromAnotherLogFunction)
            {
                _WriteLine_CallerInfo_Runtime(strOutput, strColour, 4);
            }else { 
                _WriteLine_CallerInfo_Runtime(strOutput, strColour, 3);
            }
        }

        /// <summary>
        /// Uses the same depth choice as LogFunctionInfo, but the extended format also adds the
        /// caller's source file and line number.
        /// </summary>
        [Conditional("PL_DBGLOG_ACTIVE")]
        public static void LogFunctionAndLine(string strOutput = "", string strColour = k_strDefaultLogColour, bool bCallingFromAnotherLogFunction = false)
        {
            if (bCallingFromAnotherLogFunction)
            {
                _WriteLine_ExtendedCallerInfo_Runtime(strOutput, strColour, 4);
            }else { 
                _WriteLine_ExtendedCallerInfo_Runtime(strOutput, strColour, 3);
            }
        }

        /// <summary>
        /// Always uses depth 4, so it names the caller's caller; for example, if B calls A and A
        /// calls this method, the log shows B.
        /// </summary>
        [Conditional("PL_DBGLOG_ACTIVE")]
        public static void LogFunctionInfoWithCaller()
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strOutput: String.Empty, iNumStackFramesToGetToCaller: 4);
        }

        /// <summary>
        /// Frame 0 is _WriteLine_ExtendedCallerInfo, 1 is its _Runtime wrapper, 2 is this method
        /// and 3 is the direct caller, so 4 reports the caller's caller. The category methods below
        /// use 3 to report their direct caller, and each has its own symbol so it can be enabled alone.
        /// </summary>
        [Conditional("PL_DBGLOG_STARTUP")]
        public static void PL_StartUp(string strLogMessage, bool bDoLog = true)
        {
            // bDoLog silences a single message at run time, while the Conditional attribute
            // decides at compile time whether the call exists at all.
            if (bDoLog)
            {
                _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, iNumStackFramesToGetToCaller: 3);
            }
        }

        [Conditional("PL_DBGLOG_TITLESCREEN")]
        public static void PL_TitleScreen(string strLogMessage)
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, iNumStackFramesToGetToCaller: 3);
        }
        
        [Conditional("PL_DBGLOG_GAMELOADING")]
        public static void PL_GameLoading(string strLogMessage)
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, iNumStackFramesToGetToCaller: 3);
        }
        
        [Conditional("PL_DBGLOG_USER")]
        public static void PL_User(string strLogMessage)
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, iNumStackFramesToGetToCaller: 3);
        }
        
        /// <summary>
        /// This symbol and the two below use the PL_DEBUG_ prefix rather than PL_DBGLOG_, so they
        /// must be defined under those exact names.
        /// </summary>
        [Conditional("PL_DEBUG_CONTROLLER")]
        public static void PL_Controller(string strLogMessage)
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, iNumStackFramesToGetToCaller: 3);
        }
        
        [Conditional("PL_DEBUG_IDENTITY")]
        public static void PL_Identity(string strLogMessage)
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, iNumStackFramesToGetToCaller: 3);
        }
        
        [Conditional("PL_DEBUG_DIALOGS")]
        public static void PL_Dialogs(string strLogMessage)
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, iNumStackFramesToGetToCaller: 3);
        }
        
        [Conditional("PL_DBGLOG_USERDATA")]
        public static void PL_UserData(string strLogMessage)
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, iNumStackFramesToGetToCaller: 3);
        }

        [Conditional("PL_DBGLOG_UI")]
        public static void PL_UI(string strLogMessage)
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, iNumStackFramesToGetToCaller: 3);
        }
        
        /// <summary>
        /// Has its own symbol, so verbose UI lines can be turned on without PL_UI and the other way
        /// round.
        /// </summary>
        [Conditional("PL_DBGLOG_UI_VERBOSE")]
        public static void PL_UIVerbose(string strLogMessage)
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, iNumStackFramesToGetToCaller: 3);
        }
        
        /// <summary>
        /// Categories with a colour parameter use their own default accent colour, which a caller
        /// can override for a single message.
        /// </summary>
        [Conditional("PL_DBGLOG_ONLINE")]
        public static void PL_Online(string strLogMessage, string sColour = "orange")
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, sColour, iNumStackFramesToGetToCaller: 3);
        }

        [Conditional("PL_DBGLOG_MPSERVICE")]
        public static void PL_MPService(string strLogMessage, string sColour = "#00cc00ff")
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, sColour, iNumStackFramesToGetToCaller: 3);
        }
        
        /// <summary>
        /// Same RGB as PL_MPService with a lower alpha byte, so verbose lines show fainter in the
        /// console; the other verbose variants follow the same pattern.
        /// </summary>
        [Conditional("PL_DBGLOG_MPSERVICE_VERBOSE")]
        public static void PL_MPServiceVerbose(string strLogMessage, string sColour = "#00cc0080")
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, sColour, iNumStackFramesToGetToCaller: 3);
        }
        
        [Conditional("PL_DBGLOG_MPSESSION")]
        public static void PL_MPSession(string strLogMessage, string sColour = "#808000ff")
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, sColour, iNumStackFramesToGetToCaller: 3);
        }
        
        [Conditional("PL_DBGLOG_MPSESSION_VERBOSE")]
        public static void PL_MPSessionVerbose(string strLogMessage, string sColour = "#80800080")
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, sColour, iNumStackFramesToGetToCaller: 3);
        }
        
        [Conditional("PL_DBGLOG_INVITES")]
        public static void PL_Invites(string strLogMessage, string sColour = "#CC4444ff")
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, sColour, iNumStackFramesToGetToCaller: 3);
        }
        
        [Conditional("PL_DBGLOG_MPCHAT")]
        public static void PL_MPChat(string strLogMessage, string sColour = "orange")
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, sColour, iNumStackFramesToGetToCaller: 3);
        }
        
        [Conditional("PL_DBGLOG_MPCHAT_VERBOSE")]
        public static void PL_MPChatVerbose(string strLogMessage, string sColour = "#FF800080")
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, sColour, iNumStackFramesToGetToCaller: 3);
        }
        
        [Conditional("PL_DBGLOG_NETMANCUSTOM")]
        public static void NetManCustom(string strLogMessage, string sColour = "#FF00FFAA")
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, sColour, iNumStackFramesToGetToCaller: 3);
        }
        
        [Conditional("PL_DBGLOG_ACHIEVEMENTS")]
        public static void PL_Chieves(string strLogMessage)
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, iNumStackFramesToGetToCaller: 3);
        }
        
        [Conditional("PL_DBGLOG_PRESENCE")]
        public static void PL_Presence(string strLogMessage)
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, iNumStackFramesToGetToCaller: 3);
        }
        
        [Conditional("PL_DBGLOG_HEROSTATS")]
        public static void PL_HeroStats(string strLogMessage)
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, iNumStackFramesToGetToCaller: 3);
        }
        
        [Conditional("PL_DBGLOG_LOCALISATION")]
        public static void PL_Locs(string strLogMessage)
        {
            _WriteLine_ExtendedCallerInfo_Runtime(strLogMessage, iNumStackFramesToGetToCaller: 3);
        }

        /// <summary>
        /// Not Conditional itself, so calls always compile, but it prints only when
        /// PL_DBGLOG_ACTIVE is defined because _WriteLine_Runtime is gated on it; the output has no
        /// prefix.
        /// </summary>
        public static void PL_BuildManager(string strLogMessage)
        {
            _WriteLine_Runtime(strLogMessage);
        }

        /// <summary>
        /// Behaves exactly like PL_BuildManager and writes the bare message.
        /// </summary>
        public static void PL_BuildManager_Debug(string strLogMessage)
        {
            _WriteLine_Runtime(strLogMessage);
        }

        #region Private Implementation

        [Conditional("UNITY_EDITOR")]
        private static void _WriteLine_Editor(string strOutput)
        {
            _WriteLine(strOutput);
        }
        [Conditional("UNITY_EDITOR")]
        private static void _WriteLine_CallerInfo_Editor(string strOutput, string strAccentColour = k_strDefaultLogColour)
        {
            _WriteLine_CallerInfo(strOutput, strAccentColour, iNumStackFramesToGetToCaller: 3);
        }
        [Conditional("UNITY_EDITOR")]
        private static void _WriteLine_ExtendedCallerInfo_Editor(string strOutput, string strAccentColour = k_strDefaultLogColour)
        {
            _WriteLine_ExtendedCallerInfo(strOutput, strAccentColour, iNumStackFramesToGetToCaller: 3);
        }

        /// <summary>
        /// These three wrappers gate every public path: without PL_DBGLOG_ACTIVE, their calls are
        /// removed and the public methods do nothing.
        /// </summary>
        [Conditional("PL_DBGLOG_ACTIVE")]
        private static void _WriteLine_Runtime(string strOutput)
        {
            _WriteLine(strOutput);
        }
        [Conditional("PL_DBGLOG_ACTIVE")]
        private static void _WriteLine_CallerInfo_Runtime(string strOutput, string strAccentColour = k_strDefaultLogColour, int iNumStackFramesToGetToCaller = 3)
        {
            _WriteLine_CallerInfo(strOutput, strAccentColour, iNumStackFramesToGetToCaller);
        }
        [Conditional("PL_DBGLOG_ACTIVE")]
        private static void _WriteLine_ExtendedCallerInfo_Runtime(string strOutput, string strAccentColour = k_strDefaultLogColour, int iNumStackFramesToGetToCaller = 3)
        {
            _WriteLine_ExtendedCallerInfo(strOutput, strAccentColour, iNumStackFramesToGetToCaller);
        }
        
        private static void _WriteLine(string strOutput)
        {
            WriteLineToLog(strOutput);
        }
        private static void _WriteLine_CallerInfo(string strOutput, string strAccentColour = k_strDefaultLogColour, int iNumStackFramesToGetToCaller = 3)
        {
            var cStackTrace = new StackTrace(fNeedFileInfo: true);
            // Frame 0 is this method. The requested depth must exist on the stack, and the method
            // found at that depth is the one named in the prefix.
            var cCallingClass = cStackTrace.GetFrame(iNumStackFramesToGetToCaller);
            s_cStringBuilder.Length = 0;
            s_cStringBuilder.Append("<color=");
            s_cStringBuilder.Append(strAccentColour);
            s_cStringBuilder.Append(">[");
            // Uses unscaled time, so the timestamp keeps advancing while Time.timeScale is 0.
            s_cStringBuilder.Append(UnityEngine.Time.unscaledTime);
            s_cStringBuilder.Append("]::");
            s_cStringBuilder.Append(cCallingClass.GetMethod().DeclaringType.Name);
            s_cStringBuilder.Append(".");
            s_cStringBuilder.Append(cCallingClass.GetMethod().Name);
            s_cStringBuilder.Append("</color>:: ");
            // For a call from Boot.Start at 3.2 s in the default colour, the line reads
            // <color=white>[3.2]::Boot.Start</color>:: followed by the text.
            s_cStringBuilder.Append(strOutput);

            WriteLineToLog(s_cStringBuilder.ToString());
        }
        private static void _WriteLine_ExtendedCallerInfo(string strOutput, string strAccentColour = k_strDefaultLogColour, int iNumStackFramesToGetToCaller = 3)
        {
            var cStackTrace = new StackTrace(fNeedFileInfo: true);
            var cCallingClass = cStackTrace.GetFrame(iNumStackFramesToGetToCaller);
            s_cStringBuilder.Length = 0;
            s_cStringBuilder.Append("<color=");
            s_cStringBuilder.Append(strAccentColour);
            s_cStringBuilder.Append(">[");
            s_cStringBuilder.Append(UnityEngine.Time.unscaledTime);
            s_cStringBuilder.Append("][");
            // When debug symbols are missing, GetFileName returns null, which appends nothing, and
            // GetFileLineNumber returns 0.
            s_cStringBuilder.Append(cCallingClass.GetFileName());
            s_cStringBuilder.Append("(");
            s_cStringBuilder.Append(cCallingClass.GetFileLineNumber());
            s_cStringBuilder.Append(")::");
            s_cStringBuilder.Append(cCallingClass.GetMethod().DeclaringType.Name);
            s_cStringBuilder.Append(".");
            s_cStringBuilder.Append(cCallingClass.GetMethod().Name);
            s_cStringBuilder.Append("]: </color>");
            // This yields, for example, <color=white>[3.2][path/Boot.cs(42)::Boot.Start]: </color>
            // followed by the text; only the prefix is coloured.
            s_cStringBuilder.Append(strOutput);

            WriteLineToLog(s_cStringBuilder.ToString());
        }

        /// <summary>
        /// Every line ends here in UnityEngine.Debug.Log, through the alias at the top, so changing
        /// the output destination touches only this method.
        /// </summary>
        private static void WriteLineToLog(string strLine)
        {
            Debug.Log(strLine);
        }

        #endregion
        
        
        
        
        #region DBGLOG_TO_FILE
        [Conditional("PL_DBGLOG_TO_FILE")]
        private static void PL_DBGLOG_TO_FILE_Init()
        {
            
        }
        
        [Conditional("PL_DBGLOG_TO_FILE")]
        private static void PL_DBGLOG_TO_FILE_Log(string strLine)
        {
            
        }
        
        #endregion
        
        
	}
}
