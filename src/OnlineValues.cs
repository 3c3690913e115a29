/*
 * Holds a player's online session choices: task, room name, password and player limit.
 */
using UnityEngine;

public class OnlineValues {

    public enum Task {
        CREATE_PRIVATE, CREATE_PUBLIC, JOIN_PRIVATE, JOIN_PUBLIC
    }

    public byte maxPlayers;
    public Task onlineTask = Task.JOIN_PUBLIC;
    public string roomName = string.Empty;
    public string roomPassword = string.Empty;
}
