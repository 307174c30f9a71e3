/*
 * Server-driven countdown: on spawn, the server formats the remaining seconds as mm:ss, sends the
 * text to every client's label, subtracts one and reschedules itself a second later with Invoke.
 * Once time is zero or below, clients get a timeout RPC that fires the inspector-wired event
 * instead.
 */
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Events;

public class Timer : NetworkBehaviour
{
    private int minutes = 1;
    private int seconds;

    [SerializeField]
    public float outTime{ get{return time;} set{time = value;} }

    [SerializeField]
    private float time = 60;

    [SerializeField]
    private TMP_Text t_Time;

    public UnityEvent timeOut;

    public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();

        if(IsServer)
        {
            AdvanceTimeServerRpc();
        }
    }

    [ServerRpc]
    private void AdvanceTimeServerRpc()
    {
        // For 75 seconds this gives minutes 1 and seconds 15, shown as 01:15; the string is built
        // before the decrement, so the last tick shown is 00:00.
        minutes = Mathf.FloorToInt(time / 60);
        seconds = Mathf.FloorToInt(time % 60);

        string m = minutes.ToString();
        string s = seconds.ToString();

        if(minutes < 10)
        {
            m = "0" + m;
        }

        if(seconds < 10)
        {
            s = "0" + s;
        }

        if(time > 0)
        {
            time -= 1;

            ShowTimeClientRpc(m + ":" + s);

            Invoke("AdvanceTimeServerRpc", 1.0f);
        }
        else
        {
            TimeOutClientRpc();
        }

    }

    [ClientRpc]
    private void ShowTimeClientRpc(string timer)
    {
        if(t_Time != null)
        {
            t_Time.text = timer;
        }
    }

    [ClientRpc]
    private void TimeOutClientRpc()
    {
        Debug.Log("Times up!");
        timeOut.Invoke();
    }

    public void AddTime()
    {
        // Only the server's copy of time feeds the countdown, since the tick runs only there.
        time += 3;
        Debug.Log("Added 3 seconds to time");
    }
} 
