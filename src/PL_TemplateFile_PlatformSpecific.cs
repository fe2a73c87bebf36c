using PlatformLayer;
using UnityEngine;

/// This is the template file for a Platform-Specific section of the PlatformLayer class
public class PL_TemplateFile_PlatformSpecific : MonoBehaviour
{
}
