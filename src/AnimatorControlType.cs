/// <summary>Which Animator parameter an AnimatorCustomControlObject sets.</summary>
public enum AnimatorControlType
{
	floatType,
	intType
}
