// Stand-in for Vivox's sample VivoxVoiceManager (the Vivox voice and text service is not available here): one
// in-process channel. Login/Logout raise the logged-in/out events; a text message sent while logged in reaches
// every OnTextMessageReceived subscriber one frame later (the sender gets its own message back, as a channel
// echo). The singleton is found in the scene or created on first use, and answers null once an instance was
// destroyed, until a new one wakes.
using System;
using System.Collections.Generic;
using UnityEngine;

public class VivoxVoiceManager : MonoBehaviour
{
    public delegate void LoginStatusChangedHandler();
    public delegate void TextMessageReceivedHandler(string sender, string message, string senderName, string senderPlayerId);

    public static event LoginStatusChangedHandler OnUserLoggedInEvent2;
    public static event LoginStatusChangedHandler OnUserLoggedOutEvent2;
    public static event TextMessageReceivedHandler OnTextMessageReceived;

    static VivoxVoiceManager instance;
    static bool shuttingDown;
    static readonly List<(int frame, string sender, string message, string senderName, string senderPlayerId)> inbox =
        new List<(int, string, string, string, string)>();

    [NonSerialized] bool initialized;
    [NonSerialized] bool loggedIn;
    [NonSerialized] string accountName;
    [NonSerialized] float volume = 1f;

    static VivoxVoiceManager()
    {
        Engine.BeforeUpdate += DeliverMessages;
        Engine.Resetting += () =>
        {
            instance = null;
            shuttingDown = false;
            inbox.Clear();
            OnUserLoggedInEvent2 = null;
            OnUserLoggedOutEvent2 = null;
            OnTextMessageReceived = null;
        };
    }

    public static VivoxVoiceManager Instance
    {
        get
        {
            if (shuttingDown) return null;
            if (instance == null)
            {
                instance = FindObjectOfType<VivoxVoiceManager>();
                if (instance == null)
                {
                    var go = new GameObject(typeof(VivoxVoiceManager) + " (Singleton)");
                    instance = go.AddComponent<VivoxVoiceManager>();
                    DontDestroyOnLoad(go);
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null) instance = this;
        shuttingDown = false;
        initialized = true;
    }

    void OnDestroy()
    {
        if (loggedIn) Logout();
        if (instance == this || instance == null)
        {
            instance = null;
            shuttingDown = true;
        }
    }

    public bool Initilized() => initialized;

    public bool LoggedIn => loggedIn;
    public float Volume => volume;

    /// <summary>
    /// Login and Logout here fire their events before they return. With the Vivox service these
    /// events arrive asynchronously, once the server has answered.
    /// </summary>
    public void Login(string displayName = null, string channel = null)
    {
        if (loggedIn) return;
        accountName = string.IsNullOrEmpty(displayName) ? Guid.NewGuid().ToString("N") : displayName;
        loggedIn = true;
        OnUserLoggedInEvent2?.Invoke();
    }

    public void Logout()
    {
        if (!loggedIn) return;
        loggedIn = false;
        OnUserLoggedOutEvent2?.Invoke();
    }

    public void SetVolume(float value) => volume = Mathf.Clamp01(value);

    public void SendTextMessage(string message, string senderName, string senderPlayerId)
    {
        if (!loggedIn)
        {
            Debug.LogWarning("VivoxVoiceManager: cannot send a text message when not logged in to a channel.");
            return;
        }
        inbox.Add((Time.frameCount, accountName, message, senderName, senderPlayerId));
    }

    static void DeliverMessages()
    {
        var due = inbox.FindAll(m => m.frame < Time.frameCount);
        inbox.RemoveAll(m => m.frame < Time.frameCount);
        foreach (var m in due)
        {
            var handlers = OnTextMessageReceived;
            if (handlers == null) continue;
            foreach (TextMessageReceivedHandler h in handlers.GetInvocationList())
            {
                try { h(m.sender, m.message, m.senderName, m.senderPlayerId); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
