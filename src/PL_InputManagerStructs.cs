using UnityEngine;

using PlatformLayer;


/// <summary>
/// Describes one logical button. It is either a Unity key or button name read with Input.GetKey, or
/// an axis that counts as pressed once past a threshold. Being a struct, every copy carries its own
/// name and values.
/// </summary>
public struct SPLI_InputButtonDefinition
{
	// Input wrapper data - hides OS/Platform Knowledge behind a generic button/axis definition.						// - IN
    private string              _strIUnityInputName;																// - IN
    private EPLI_ButtonType     _eButtonType;																		// - IN
    /// <summary>
    /// Raw axis value when the input is released. It may be greater than the fully displaced value,
    /// for an axis that runs downward as it is pressed.
    /// </summary>
    private float 				_fAxisValueAtRest_0;															    // - IN
    private float 				_fAxisValueFullyDisplaced_1;													    // - IN
    /// <summary>
    /// Threshold in normalised units, where 0 is at rest and 1 is fully displaced. The button
    /// counts as pressed only when strictly above it.
    /// </summary>
    private float 				_fButtonThreshold_01;
	// Input wrapper data - hides OS/Platform Knowledge behind a generic button/axis definition.						// - IN
	
                                                                                                                    // - IN
    //==================================================================================================            // - IN
    //                                                                                                                // - IN
    // Constructor Functions                                                                                            // - IN
    //                                                                                                                // - IN
    //--------------------------------------------------------------------------------------------------            // - IN
    public SPLI_InputButtonDefinition( string strUnityInputName, EPLI_ButtonType eButtonType,										// - IN
		                               float fAxisValueAtRest, float fAxisValueFullyDisplaced, float fNormalisedThreshold )	// - IN
    {																												// - IN
        // Nothing is validated. Equal rest and fully displaced values leave a zero range, and such
        // an axis button never reports pressed, because 0/0 gives NaN and NaN compares false.
        _strIUnityInputName = strUnityInputName;                                                                    // - IN
        _eButtonType = eButtonType;																					// - IN
		_fAxisValueAtRest_0 = fAxisValueAtRest;																		// - IN
		_fAxisValueFullyDisplaced_1 = fAxisValueFullyDisplaced;														// - IN
		_fButtonThreshold_01 = fNormalisedThreshold;																// - IN
    }																												// - IN


    /// <summary>
    /// Keeps the type, range and threshold of sCopyThis and replaces only the input name. Templates
    /// use this to turn a name pattern into the name for one joystick.
    /// </summary>
    public static SPLI_InputButtonDefinition CreateCopyWithNewUnityInputName( 										// - IN
																	string strUnityInputName,														// - IN
																	SPLI_InputButtonDefinition sCopyThis )											// - IN
    {																												// - IN
        return new SPLI_InputButtonDefinition( strUnityInputName,													// - IN
                                               sCopyThis._eButtonType,												// - IN
                                               sCopyThis._fAxisValueAtRest_0,                                       // - IN
                                               sCopyThis._fAxisValueFullyDisplaced_1,                               // - IN
                                               sCopyThis._fButtonThreshold_01 );											// - IN
    }		                                                                                                        // - IN
    //==================================================================================================            // - IN
    //==================================================================================================            // - IN
    //==================================================================================================            // - IN

                                                                                                                    // - IN
    //==================================================================================================            // - IN
    //                                                                                                                // - IN
    // Public utility functions                                                                                            // - IN
    //                                                                                                                // - IN
    //--------------------------------------------------------------------------------------------------            // - IN
    public EPLI_ButtonType GetButtonType()                                                                          // - IN
    {                                                                                                               // - IN
        return _eButtonType;                                                                                        // - IN
    }                                                                                                               // - IN


    public string GetUnityInputName()                                                                               // - IN
    {                                                                                                               // - IN
        return _strIUnityInputName;                                                                                 // - IN
    }                                                                                                               // - IN


    /// <summary>
    /// Worked example: rest -1, fully displaced +1, threshold 0.5. A raw 0.2 stays 0.2 after
    /// clamping, rebases to 1.2 and normalises to 1.2 / 2 = 0.6, so it reads as pressed. With rest
    /// 0 and full -1 the range is -1, so a raw -0.7 rebases to -0.7 and normalises to 0.7. Dividing
    /// by the negative range is what makes inverted axes work without extra code.
    /// </summary>
    public bool ButtonIsCurrentlyPressed()                                                                          // - IN
    {                                                                                                               // - IN
	    // Raw values beyond either end are clamped first, so the normalised position always lies
	    // within [0, 1].
	    if(_eButtonType == EPLI_ButtonType.Axis)																	// - IN
	    {																											// - IN
			// Determine effective range from values at rest/ fully displaced										// - IN
			float fRange = _fAxisValueFullyDisplaced_1 - _fAxisValueAtRest_0;										// - IN

			// Determine min inclusive position - in just the right flavour of negative or positive.				// - IN
			float fRange_Lower_Inclusive = Mathf.Min( _fAxisValueFullyDisplaced_1, _fAxisValueAtRest_0 );			// - IN

			// Determine max inclusive position - in just the right flavour of negative or positive.				// - IN
			float fRange_Upper_Inclusive = Mathf.Max( _fAxisValueFullyDisplaced_1, _fAxisValueAtRest_0 );			// - IN

			// Query the raw axis input																				// - IN
			float fAxisPosition_Unclamped = Input.GetAxisRaw( _strIUnityInputName );								// - IN

			// Clamp raw axis input into the effective range														// - IN
			float fAxisPosition_RechOrBurnOrthe = Mathf.Clamp(	fAxisPosition_Unclamped,					// - IN
																fRange_Lower_Inclusive,								// - IN
																fRange_Upper_Inclusive );							// - IN

			// Zero base the clamped position in terms of the 'at rest' value										// - IN
			float fClampedPosition_ZeroBASED = fAxisPosition_RechOrBurnOrthe - _fAxisValueAtRest_0;					// - IN

			// Normalise the clamped, zero based position															// - IN
			float fClampedPosition_ZeroBASED_Norm = fClampedPosition_ZeroBASED / fRange;							// - IN

			// Is our position in the guaranteed normalsied range after clamping and normalising,					// - IN
			//  greater than the button threshold?																	// - IN
			bool bStateOfAxisEmulatedButton = fClampedPosition_ZeroBASED_Norm > _fButtonThreshold_01;				// - IN

			// done																									// - IN
			return bStateOfAxisEmulatedButton;																		// - IN
	    }																											// - IN

	    // Any type other than Axis is read as a key. The name must be one that Unity's
	    // Input.GetKey accepts, since it throws an ArgumentException for unknown names.
	    return Input.GetKey(_strIUnityInputName);                                                                   // - IN
    }                                                                                                               // - IN
    //==================================================================================================            // - IN
    //==================================================================================================            // - IN
    //==================================================================================================            // - IN

} // -- struct --



/// <summary>
/// Maps one raw axis from an input range onto an output range, then removes a deadzone around zero
/// and rescales what is left, keeping the sign.
/// </summary>
public struct SPLI_InputAxisDefinition
{
	// Input wrapper data - hides OS/Platform Knowledge behind a generic button/axis definition.					// - IN
    private string          _strIUnityNamedAxis;                                                                    // - IN
    /// <summary>
    /// Subtracted from the absolute output value, so it is measured from zero rather than from
    /// _fOutput_Start. It must be below 1, because 1 - deadzone is used as a divisor.
    /// </summary>
    private float           _fOutputDeadzone;                                                                       // - IN
    /// <summary>
    /// The raw value that maps to _fOutput_Start. Raw values past either input end are clamped to
    /// the output ends, and the input ends may be given in either order.
    /// </summary>
    private float           _fInput_Start;																			// - IN
    private float           _fInput_End;																			// - IN
    private float           _fOutput_Start;                                                                         // - IN
    private float           _fOutput_End;                                                                           // - IN
	// Input wrapper data - hides OS/Platform Knowledge behind a generic button/axis definition.					// - IN
	
                                                                                                                    // - IN
    //==================================================================================================            // - IN
    //                                                                                                                // - IN
    // Constructor Functions                                                                                            // - IN
    //                                                                                                                // - IN
    //--------------------------------------------------------------------------------------------------            // - IN
    public SPLI_InputAxisDefinition( string strIUnityNamedAxis,														// - IN
									 bool bInputAxisIsFlipped,														// - IN
									 float fAxisDeadzone )															// - IN
		: this( strIUnityNamedAxis, fAxisDeadzone,																	// - IN
				(bInputAxisIsFlipped == false) ? -1f : +1f,															// - IN
				(bInputAxisIsFlipped == false) ? +1f : -1f,															// - IN
				-1f, +1f )																							// - IN
	{																												// - IN
																													// - IN
	}																												// - IN

    /// <summary>
    /// The three-argument constructor fills this in with input -1..+1 mapped to output -1..+1. When
    /// flipped, it swaps the input ends, which negates the value.
    /// </summary>
    public SPLI_InputAxisDefinition( string strIUnityNamedAxis, float fAxisDeadzone,                                // - IN
                                     float fInputRange_Start, float fInputRange_End,                                // - IN
                                     float fOutputRange_Start, float fOutputRange_End )                             // - IN
	{																												// - IN
        _strIUnityNamedAxis = strIUnityNamedAxis;                                                                   // - IN
        _fOutputDeadzone = fAxisDeadzone;																			// - IN
        _fInput_Start = fInputRange_Start;																			// - IN
        _fInput_End = fInputRange_End;																				// - IN
        _fOutput_Start = fOutputRange_Start;                                                                        // - IN
        _fOutput_End = fOutputRange_End;                                                                            // - IN
	}																												// - IN


    public static SPLI_InputAxisDefinition CreateCopyWithNewUnityInputName( 										// - IN
                                                            string strUnityInputName,                               // - IN
                                                            SPLI_InputAxisDefinition sCopyThis )                       // - IN
    {																												// - IN
        return new SPLI_InputAxisDefinition( strUnityInputName, sCopyThis._fOutputDeadzone,                         // - IN
                                             sCopyThis._fInput_Start, sCopyThis._fInput_End,                        // - IN
                                             sCopyThis._fOutput_Start, sCopyThis._fOutput_End );                    // - IN
    }																												// - IN
    //==================================================================================================            // - IN
    //==================================================================================================            // - IN
    //==================================================================================================            // - IN

                                                                                                                    // - IN
    //==================================================================================================            // - IN
    //                                                                                                                // - IN
    // Public utility functions                                                                                            // - IN
    //                                                                                                                // - IN
    //--------------------------------------------------------------------------------------------------            // - IN
    public string GetUnityAxisName()                                                                                // - IN
    {                                                                                                               // - IN
        return _strIUnityNamedAxis;                                                                                 // - IN
    }                                                                                                               // - IN


    /// <summary>
    /// Worked example with input -1..+1, output -1..+1 and deadzone 0.2. A raw 0.6 rebases to 1.6,
    /// normalises to 0.8 and maps to -1 + 2 * 0.8 = 0.6. Removing the deadzone leaves 0.4, which
    /// rescales to 0.4 / 0.8 = 0.5. A raw 0.1 falls inside the deadzone and returns 0. The result
    /// reaches exactly ±1 only when an output end has magnitude 1.
    /// </summary>
    public float GetDeadzonedAxisValue()                                                                            // - IN
    {                                                                                                               // - IN
		// Clamp depressed to be within sensible parameters - we don't expect any weird inputs						// - IN
		float fDepressedClamped = Mathf.Clamp( Input.GetAxisRaw( _strIUnityNamedAxis ), -1f, +1f );					// - IN

		// The Input Range re-basing calculations are not the same as the Output Range re-basing.					// - IN
		float fInputRange = _fInput_End - _fInput_Start;															// - IN
		float fInputValue_Rebase = fDepressedClamped - _fInput_Start;												// - IN
		// Clamp01 makes raw values beyond the input range saturate at the output ends instead of
		// overshooting them.
		float fInputValue_RebaseNormalised = Mathf.Clamp01( fInputValue_Rebase / fInputRange ); 					// - IN

		// The Output Range re-basing calculations are not the same as the Input Range re-basing.					// - IN
		float fOutputRange = _fOutput_End - _fOutput_Start;															// - IN
		// The output ends need not be symmetric. With output 0..+1, the whole input range maps
		// onto the positive half.
		float fOutputValue_Rebase = _fOutput_Start + (fOutputRange * fInputValue_RebaseNormalised);					// - IN

		// Positive or negative?																					// - IN
		float fOutputValue_Rebase_Polarity = (fOutputValue_Rebase >= 0.0f) ? (+1.0f) : (-1.0f);						// - IN

		// Remove the deadzone from the unsigned value																// - IN
		float fOutputValue_Rebase_Polarity_Deadzoned = Mathf.Max(	0.0f,											// - IN
																	Mathf.Abs( fOutputValue_Rebase )				// - IN
																	- _fOutputDeadzone );							// - IN

		// Range remaining once the deadzone is removed																// - IN
		float fOutputValue_Rebase_Polarity_Deadzoned_Normalised = 1.0f - _fOutputDeadzone;							// - IN

		// Now deadzoned and normalised back into [0, 1]															// - IN
		float fOutputValue_Rebase_Polarity_Deadzoned_Normalised_Final =												// - IN
			fOutputValue_Rebase_Polarity_Deadzoned /
			fOutputValue_Rebase_Polarity_Deadzoned_Normalised;														// - IN

		// Restore the sign																							// - IN
		return fOutputValue_Rebase_Polarity_Deadzoned_Normalised_Final * fOutputValue_Rebase_Polarity;				// - IN
    }                                                                                                               // - IN
    //==================================================================================================            // - IN
    //==================================================================================================            // - IN
    //==================================================================================================            // - IN

} // -- struct --



/// <summary>
/// Reads two Unity axes as one stick and applies a radial deadzone, so the direction is kept and
/// only the length is reshaped.
/// </summary>
public struct SPLI_InputStickDefinition
{
    private string      _strIUnityNamedAxisX;                                                                       // - IN
    private string      _strIUnityNamedAxisY;                                                                       // - IN
    /// <summary>
    /// Applied to the raw reading before anything else; a multiplier of -1 inverts that axis.
    /// </summary>
    private float       _fMultiplierX;                                                                              // - IN
    private float       _fMultiplierY;                                                                              // - IN
    /// <summary>
    /// Radial deadzone on the stick length. It must be below 1, because 1 - deadzone is a divisor,
    /// and a deadzone of exactly 1 yields NaN.
    /// </summary>
    private float       _fStickDeadzone;                                                                            // - IN

    //==================================================================================================            // - IN
    // Constructor Functions                                                                                            // - IN
    //--------------------------------------------------------------------------------------------------            // - IN
    public SPLI_InputStickDefinition( string strIUnityNamedAxisX, float fMultiplierX,                                   // - IN
                                        string strIUnityNamedAxisY, float fMultiplierY, float fAxisDeadzone )       // - IN
    {                                                                                                               // - IN
        _strIUnityNamedAxisX = strIUnityNamedAxisX;                                                                 // - IN
        _fMultiplierX = fMultiplierX;																				// - IN
        _strIUnityNamedAxisY = strIUnityNamedAxisY;																	// - IN
        _fMultiplierY = fMultiplierY;																				// - IN
        _fStickDeadzone = fAxisDeadzone;																			// - IN
    }                                                                                                               // - IN


    public static SPLI_InputStickDefinition CreateCopyWithNewUnityInputNames( string strUnityInputNameX, string strUnityInputNameY,  // - IN
                                            SPLI_InputStickDefinition sCopyThis )                               // - IN
    {                                                                                                               // - IN
        return new SPLI_InputStickDefinition( strUnityInputNameX, sCopyThis._fMultiplierX,                          // - IN
                                              strUnityInputNameY, sCopyThis._fMultiplierY, sCopyThis._fStickDeadzone ); // - IN
    }                                                                                                               // - IN


    //==================================================================================================            // - IN
    // Public utility functions                                                                                            // - IN
    //--------------------------------------------------------------------------------------------------            // - IN
    public string GetUnityAxisNameX()                                                                               // - IN
    {                                                                                                               // - IN
        return _strIUnityNamedAxisX;                                                                                // - IN
    }                                                                                                               // - IN


    public string GetUnityAxisNameY()                                                                               // - IN
    {                                                                                                               // - IN
        return _strIUnityNamedAxisY;                                                                                // - IN
    }                                                                                                               // - IN


    /// <summary>
    /// Worked example with deadzone 0.2. Raw (0.3, 0.4) has length 0.5, which becomes (0.5 - 0.2) /
    /// 0.8 = 0.375, giving (0.225, 0.3). A corner reading such as (1, 1) has length about 1.414, is
    /// capped at 1 and comes out as a unit vector, so square-gated sticks never exceed length 1.
    /// </summary>
    public Vector2 GetDeadzonedStickValue()                                                                         // - IN
    {                                                                                                               // - IN
        // Apply axis input multiplier first - so we are always considering raw(ish) input and get the correct      // - IN
        //      square/circle behaviour.                                                                            // - IN
        float fAxisX = Input.GetAxisRaw( _strIUnityNamedAxisX ) * _fMultiplierX;                                    // - IN
        float fAxisY = Input.GetAxisRaw( _strIUnityNamedAxisY ) * _fMultiplierY;                                    // - IN
        Vector2 v2AxisInput = new Vector2( fAxisX, fAxisY );                                                        // - IN
                                                                                                                    // - IN
        // Test for zero early due to division calculations below - no sense in doing this work.                    // - IN
        if(v2AxisInput == Vector2.zero)                                                                             // - IN
            return Vector2.zero;                                                                                    // - IN

        float fNorm = v2AxisInput.magnitude;                                                                        // - IN

        // Unity's Vector2 equality is approximate, so near-zero input has already returned above
        // and fNorm cannot be zero here.
        Vector2 v2DirNorm = v2AxisInput / fNorm;                                                                    // - IN

        // Clamp move to radial limit in -1, 1 range.                                                               // - IN
        // - - - - - - - -                                                                                          // - IN
        // Apply deadzone then normalise the scalar to the new 'range' (which is actually whats max/full)           // - IN
        //  before changing it back down into [0, 1]                                                                // - IN
        float fDeadzonedScale = Mathf.Max(0f, Mathf.Min( fNorm, 1f ) - _fStickDeadzone);                             // - IN
        float fDeadzonedScale_Normalised = (1f - _fStickDeadzone);                                                  // - IN
        float fDeadzonedScale_Normalised_Final = (fDeadzonedScale / fDeadzonedScale_Normalised);                    // - IN
                                                                                                                    // - IN
        return v2DirNorm * fDeadzonedScale_Normalised_Final;                                                        // - IN
    }                                                                                                               // - IN
    //==================================================================================================            // - IN
    //==================================================================================================            // - IN
} // -- struct --
