/*
 * Defines value-type identifiers for the platform layer: a controller ID derived from a Unity
 * joystick array index, a user ID wrapping an index, and an identity pairing the two. Each
 * compares by its fields through == and !=, and each has an Invalid value built from -1 that
 * IsValid tests against.
 */
namespace PlatformLayer
{
    public struct SPL_ControllerID
    {
        // The index of the controller into the Joystick array that Unity will provide.
        private int _iIndexIntoUnityJoystickArray;

        // The index of the joystick that Unity input will look for, as specified in the input manager.
        private int _iJoystickNumberForUnityInput;

        public SPL_ControllerID(int iIndexInUnityJoystickArray)
        {
            _iIndexIntoUnityJoystickArray = iIndexInUnityJoystickArray;
            // Unity's input joystick numbers start at 1, so index 0 maps to 1 and index 3 to 4.
            // GetUnityInputJoystickNumber hides this number for Invalid and MouseAndKeys.
            _iJoystickNumberForUnityInput = iIndexInUnityJoystickArray + 1;
        }

        public static readonly SPL_ControllerID Invalid = new SPL_ControllerID(-1);
        /// <summary>
        /// Any controller built with index 4 equals this value, because equality compares only the
        /// two stored numbers.
        /// </summary>
        public static readonly SPL_ControllerID MouseAndKeys = new SPL_ControllerID(4);

        public bool IsValid()
        {
            return Invalid != this;
        }

        public bool IsMouseAndKeys()
        {
            return MouseAndKeys == this;
        }

        public int GetIndexIntoUnityJoystickArray()
        {
            // Enforce invalid index -1 on an invalid controller
            return IsValid() ? _iIndexIntoUnityJoystickArray : -1;
        }

        public int GetUnityInputJoystickNumber()
        {
            // Enforce invalid index -1 on an invalid controller
            // Or when we are asking for a joystick number for the mouse and keys
            return IsValid() && !IsMouseAndKeys() ? _iJoystickNumberForUnityInput : -1;
        }

        public bool Equals(SPL_ControllerID sToThis)
        {
            // Both stored numbers are compared, but the second is always the first plus one, so in
            // effect this compares indices.
            return _iIndexIntoUnityJoystickArray == sToThis._iIndexIntoUnityJoystickArray && _iJoystickNumberForUnityInput == sToThis._iJoystickNumberForUnityInput;
        }

        public static bool operator ==(SPL_ControllerID sCompareThis, SPL_ControllerID sToThis)
        {
            return sCompareThis.Equals(sToThis);
        }

        public static bool operator !=(SPL_ControllerID sCompareThis, SPL_ControllerID sToThis)
        {
            return !sCompareThis.Equals(sToThis);
        }

        public static explicit operator int(SPL_ControllerID sControllerID)
        {
            // Returns the raw stored index with no validity check; Invalid casts to -1 and
            // MouseAndKeys to 4.
            return sControllerID._iIndexIntoUnityJoystickArray;
        }
    }



    public struct SPL_Identity
    {
        private SPL_ControllerID  _sControllerID;
        private SPL_UserID        _sUserID;

        public SPL_Identity(SPL_ControllerID sControllerID, SPL_UserID sUserID)
        {
            _sControllerID  = sControllerID;
            _sUserID        = sUserID;
        }

        public static readonly SPL_Identity Invalid = new SPL_Identity(SPL_ControllerID.Invalid, SPL_UserID.Invalid);

        public bool IsValid()
        {
            // Both parts must be valid. An identity with only one invalid part is not valid, yet
            // it still compares unequal to Invalid.
            return _sControllerID.IsValid() && _sUserID.IsValid();
        }

        public SPL_ControllerID GetControllerID()
        {
            return _sControllerID;
        }

        public SPL_UserID GetUserID()
        {
            return _sUserID;
        }

        public bool Equals(SPL_Identity sToThis)
        {
            return _sControllerID == sToThis._sControllerID && _sUserID == sToThis._sUserID;
        }

        public static bool operator ==(SPL_Identity sCompareThis, SPL_Identity sToThis)
        {
            return sCompareThis.Equals(sToThis);
        }

        public static bool operator !=(SPL_Identity sCompareThis, SPL_Identity sToThis)
        {
            return !sCompareThis.Equals(sToThis);
        }
    }
    


    public struct SPL_UserID
    {
        private int _iUserIndex;

        public SPL_UserID(int iIndex)
        {
            _iUserIndex = iIndex;
        }

        /// <summary>
        /// Sentinel for no user. Any SPL_UserID built from -1 equals it, and IsValid returns false
        /// for it.
        /// </summary>
        public static readonly SPL_UserID Invalid = new SPL_UserID(-1);

        public bool IsValid()
        {
            return Invalid != this;
        }

        public bool Equals(SPL_UserID sToThis)
        {
            return _iUserIndex == sToThis._iUserIndex;
        }

        public static bool operator ==(SPL_UserID sCompareThis, SPL_UserID sToThis)
        {
            return sCompareThis.Equals(sToThis);
        }

        public static bool operator !=(SPL_UserID sCompareThis, SPL_UserID sToThis)
        {
            return !sCompareThis.Equals(sToThis);
        }

        public static explicit operator int(SPL_UserID sUserID)
        {
            // Exposes the raw index without checking validity, so Invalid casts to -1.
            return sUserID._iUserIndex;
        }
    }

} // -- namespace -- 
