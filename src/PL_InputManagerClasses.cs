/*
 * Holds per-controller input mappings. A template keeps button, axis and stick definitions whose
 * Unity input names are format strings. InstantiateForController turns the template into a
 * PLI_ControllerInputDefinition bound to one controller, replacing {0} in every name with that
 * controller's Unity joystick number. The resulting definition looks up entries by joypad enum
 * value, indexing straight into its arrays, so each array must be laid out in enum order.
 * Instantiation only reads the template, so one template can produce definitions for several
 * controllers.
 */
using UnityEngine;
using System.Text;

using PlatformLayer;


/// <summary>
/// Binds one controller ID to its button, axis and stick definitions. The arrays are expected to
/// already carry concrete Unity input names, as produced by
/// PLI_ControllerInputDefinitionTemplate.InstantiateForController.
/// </summary>
public class PLI_ControllerInputDefinition
{
    private SPL_ControllerID                    m_sControllerID;																	// - IN
    private string                              m_strControllerTypeName;															// - IN
    /// <summary>
    /// Indexed by the integer value of PL_InputManager.EJoyPadButtons, so element i must describe
    /// the button whose enum value is i; the axis and stick arrays follow the same rule with their
    /// own enums.
    /// </summary>
    private SPLI_InputButtonDefinition[]          m_asButtonDefinitions;															// - IN
    private SPLI_InputAxisDefinition[]           m_asAxisDefinitions;																// - IN
    private SPLI_InputStickDefinition[]          m_asStickDefinitions;																// - IN

	                                                                                                // - IN
    //======================================================================================        // - IN
    // Constructor Functions                                                                            // - IN
    public PLI_ControllerInputDefinition( SPL_ControllerID sController,							// - IN
											string strControllerTypeName,							// - IN
											SPLI_InputButtonDefinition[] asButtonDefinitions,		// - IN
											SPLI_InputAxisDefinition[] asAxisDefinitions,			// - IN
											SPLI_InputStickDefinition[] asStickDefinitions )		// - IN
	{																								// - IN
        m_sControllerID = sController;																// - IN
        m_strControllerTypeName = strControllerTypeName;											// - IN
        // The arrays are stored by reference, not copied, so later writes to the caller's arrays
        // show through this definition; InstantiateForController passes in freshly built arrays
        // that nothing else holds.
        m_asButtonDefinitions = asButtonDefinitions;												// - IN
        m_asAxisDefinitions = asAxisDefinitions;													// - IN
        m_asStickDefinitions = asStickDefinitions;													// - IN
	}																								// - IN
    //======================================================================================        // - IN
    //======================================================================================        // - IN
    //======================================================================================        // - IN

	                                                                                                // - IN
    //======================================================================================        // - IN
    // Public functions: utility                                                                        // - IN
    public SPL_ControllerID GetControllerID()																// - IN
    {																								// - IN
        return m_sControllerID;																		// - IN
    }																								// - IN


    public string GetControllerTypeName()																// - IN
    {																								// - IN
        return m_strControllerTypeName;																// - IN
    }																								// - IN


    public SPLI_InputButtonDefinition GetButtonInputDefinition( PL_InputManager.EJoyPadButtons eJoypadButton )	// - IN
    {																								// - IN
        // No bounds check here: an enum value whose integer is at or beyond the array length
        // throws IndexOutOfRangeException, for example a value of 10 against a 10-element array.
        return m_asButtonDefinitions[ (int)eJoypadButton ];											// - IN
    }																								// - IN


    public SPLI_InputAxisDefinition GetAxisInputDefinition( PL_InputManager.EJoyPadAxes eJoypadAxis )    // - IN
    {																								// - IN
        // Same cast-and-index lookup as for buttons, against the axis array and with the same
        // bounds rule.
        return m_asAxisDefinitions[ (int)eJoypadAxis ];												// - IN
    }																								// - IN


    public SPLI_InputStickDefinition GetStickInputDefinition( PL_InputManager.EJoyPadSticks eJoypadStick )    // - IN
    {                                                                                               // - IN
        // Same cast-and-index lookup again, against the stick array.
        return m_asStickDefinitions[ (int)eJoypadStick ];                                           // - IN
    }                                                                                               // - IN
    //======================================================================================        // - IN
    //======================================================================================        // - IN
    //======================================================================================        // - IN

} // -- class --



/// <summary>
/// Controller-independent form of a definition. The Unity input names it holds are composite format
/// strings in which {0} stands for the joystick number, filled in per controller by
/// InstantiateForController.
/// </summary>
public class PLI_ControllerInputDefinitionTemplate
{
    private SPL_ControllerID                    m_sControllerID;                                    // - IN
    private string                              m_strControllerTypeName;                            // - IN
    private SPLI_InputButtonDefinition[]          m_asButtonDefinitions;                            // - IN
    private SPLI_InputAxisDefinition[]           m_asAxisDefinitions;                               // - IN
    private SPLI_InputStickDefinition[]          m_asStickDefinitions;                              // - IN

                                                                                                    // - IN
    //======================================================================================        // - IN
    // Constructor Functions                                                                        // - IN
    public PLI_ControllerInputDefinitionTemplate( string strControllerTypeName,                     // - IN
                                            SPLI_InputButtonDefinition[] asButtonDefinitions,         // - IN
                                            SPLI_InputAxisDefinition[] asAxisDefinitions,             // - IN
                                            SPLI_InputStickDefinition[] asStickDefinitions )          // - IN
    {                                                                                               // - IN
        m_strControllerTypeName = strControllerTypeName;                                            // - IN
        // The arrays are kept by reference as the source for every instantiation;
        // InstantiateForController only reads them and never writes to them.
        m_asButtonDefinitions = asButtonDefinitions;                                                // - IN
        m_asAxisDefinitions = asAxisDefinitions;                                                    // - IN
        m_asStickDefinitions = asStickDefinitions;                                                  // - IN
    }                                                                                               // - IN
    //======================================================================================        // - IN
    //======================================================================================        // - IN
    //======================================================================================        // - IN

                                                                                                    // - IN
    //======================================================================================        // - IN
    // Public functions: utility                                                                    // - IN
    public string GetControllerTypeName()                                                           // - IN
    {                                                                                               // - IN
        return m_strControllerTypeName;                                                             // - IN
    }                                                                                               // - IN


    /// <summary>
    /// Builds new arrays the same length as the template's, copies each entry with its name
    /// formatted through AppendFormat, and wraps them with the given controller ID. The substituted
    /// number comes from GetUnityInputJoystickNumber: array index 0 gives 1 and index 2 gives 3,
    /// while Invalid and MouseAndKeys both give -1. So "joystick {0} button 0" becomes "joystick 3
    /// button 0" for index 2, and "joystick -1 button 0" for either of those two.
    /// </summary>
    public PLI_ControllerInputDefinition InstantiateForController( SPL_ControllerID sControllerID )     // - IN
    {                                                                                                                                                                           // - IN
        // Instantiate the controller input definition from this template                                                                                                      // - IN
        SPLI_InputButtonDefinition[] asButtonDefinitions = new SPLI_InputButtonDefinition[ m_asButtonDefinitions.Length ];                                                      // - IN
        // Fresh arrays are allocated, so the returned definition never shares storage with the
        // template or with other instantiations.
        SPLI_InputAxisDefinition[] asAxisDefinitions = new SPLI_InputAxisDefinition[ m_asAxisDefinitions.Length ];                                                              // - IN
        SPLI_InputStickDefinition[] asStickDefinitions = new SPLI_InputStickDefinition[ m_asStickDefinitions.Length ];                                                          // - IN
                                                                                                                                                                                // - IN
        // Buffer used to build the input names with {0} replaced by the joystick number
        StringBuilder buffer = new StringBuilder( 32 );
                                                                                                                                                                                // - IN
        int iInputNumber = sControllerID.GetUnityInputJoystickNumber();                                                                                                         // - IN
        // -------------------                                                                                                                                                  // - IN
        for(int i = 0; i < asButtonDefinitions.Length; ++i)                                                                                                                     // - IN
        {                                                                                                                                                                       // - IN
            // Setting Length to 0 empties the builder but keeps its capacity, so one StringBuilder
            // serves every name instead of allocating one per entry.
            buffer.Length = 0;
            // The template name is used as a composite format string. A name with no {0} passes
            // through unchanged, literal braces must be doubled, and a malformed placeholder or
            // any index above {0} makes AppendFormat throw FormatException.
            buffer.AppendFormat( m_asButtonDefinitions[i].GetUnityInputName(), iInputNumber );                                                                                  // - IN
            // Only the name changes; button type, rest value, full-displacement value and
            // threshold are carried over from the template entry.
            asButtonDefinitions[i] = SPLI_InputButtonDefinition.CreateCopyWithNewUnityInputName( buffer.ToString(), m_asButtonDefinitions[i] );                                 // - IN
        }                                                                                                                                                                       // - IN
        // -------------------                                                                                                                                                  // - IN
        for(int i = 0; i < asAxisDefinitions.Length; ++i)                                                                                                                       // - IN
        {                                                                                                                                                                       // - IN
            buffer.Length = 0;
            buffer.AppendFormat( m_asAxisDefinitions[i].GetUnityAxisName(), iInputNumber );                                                                                    // - IN
            // Deadzone and both the input and output ranges are copied from the template entry
            // under the new axis name.
            asAxisDefinitions[i] = SPLI_InputAxisDefinition.CreateCopyWithNewUnityInputName( buffer.ToString(), m_asAxisDefinitions[i] );                                       // - IN
        }                                                                                                                                                                       // - IN
        // -------------------                                                                                                                                                  // - IN
        for(int i = 0; i < asStickDefinitions.Length; ++i)                                                                                                                      // - IN
        {                                                                                                                                                                       // - IN
            // Buffered string building for speed
            buffer.Length = 0;
            // A stick has two axis names, and each is formatted with the same joystick number.
            buffer.AppendFormat( m_asStickDefinitions[i].GetUnityAxisNameX(), iInputNumber );                                                                                  // - IN
            // The X name is turned into its own string before the buffer is cleared for Y;
            // ToString returns a separate string, so reusing the buffer leaves it intact.
            string strFlavourOfInputString_X = buffer.ToString();                                                                                                               // - IN
            buffer.Length = 0;
            buffer.AppendFormat( m_asStickDefinitions[i].GetUnityAxisNameY(), iInputNumber );                                                                                  // - IN
            // Multipliers and deadzone come from the template entry; only the two names change.
            asStickDefinitions[i] = SPLI_InputStickDefinition.CreateCopyWithNewUnityInputNames( strFlavourOfInputString_X, buffer.ToString(), m_asStickDefinitions[i] );        // - IN
        }                                                                                                                                                                       // - IN
                                                                                                                                                                                // - IN
        // return a Controller structure with these inputs and the proper joystickID                                                                                            // - IN
        return new PLI_ControllerInputDefinition( sControllerID, m_strControllerTypeName,                                                                                           // - IN
                                                asButtonDefinitions, asAxisDefinitions, asStickDefinitions );                                                                   // - IN
    }                                                                                                           // - IN
    //======================================================================================        // - IN
    //======================================================================================        // - IN
    //======================================================================================        // - IN

} // -- class --
