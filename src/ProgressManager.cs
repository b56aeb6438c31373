using System;
using UnityEngine;

/// <summary>
/// The player's progress: IsInitialized once it is loaded; OnChange tells of each change, with true
/// when it conflicts with the server's.
/// </summary>
public class ProgressManager : MonoBehaviour
{
	public bool IsInitialized { get; set; }

	public event Action<bool> OnChange;
}
