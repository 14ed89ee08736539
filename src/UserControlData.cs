using UnityEngine;

/// <summary>
/// Has no members; it holds no state as shown.
/// </summary>
public class UserControlData
{   
}
