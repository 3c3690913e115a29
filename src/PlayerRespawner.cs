using UnityEngine;

/// <summary>
/// Respawning of the local player; switched off with the other local controllers while driving or
/// on remote copies.
/// </summary>
public class PlayerRespawner : MonoBehaviour
{
}
