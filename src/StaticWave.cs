/*
 * Runs one wave of enemies, chaining waves through the GameObject active state. Enabling a wave
 * starts WaveRunning, which shows its indicator, spawns count members one by one, and hands each
 * spawn KillMember as its death callback. NextWave disables this wave and enables nextWave, whose
 * OnEnable starts it. A special wave registers itself in a static field, and every other wave
 * pauses while it runs.
 */
using Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class StaticWave : MonoBehaviour 
{
    public static StaticWave CurrentWave { get; private set; } 
    /// <summary>
    /// Set while a special wave runs; other waves poll it every frame and wait until it clears.
    /// </summary>
    public static StaticWave SpeicalWave { get; private set; } 

    [SerializeField] private bool specialWave;
    [SerializeField] private bool main = true;
    [SerializeField] private float startDelay = 1f;
    [SerializeField] private int count = 1;

    [SerializeField] private float spawnRate = .1f;
    private int memberCount;
    private bool spawning;

    [SerializeField] private WayPoint wayPoints;
    [SerializeField] private EntitySpawner[] spawners;

    [SerializeField] private UnityEvent onStart;
    [SerializeField] private UnityEvent onComplete;

    [SerializeField] private AudioSource startAudio;
    [SerializeField] private AudioSource endAudio;
    [SerializeField] private bool waitForDeathMembers;

    [SerializeField] private StaticWave nextWave;
    private void OnEnable()
    {
        StartCoroutine(WaveRunning());
    }
    IEnumerator WaveRunning()
    {
        if (specialWave)
        {
            SpeicalWave = this;
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
        if (main)
        {
            CurrentWave = this;
            // A main wave adds one to the wave counter when it starts.
            VariablesHandler.WaveCount.Update(1, VariableState.StateBehaviour.Add);
        }

        if (startAudio)
        {
            startAudio.Play();
        }
        memberCount = 0;
        spawning = true;

        onStart.Invoke();

        // Waits for any other special wave to finish before showing indicators.
        while (SpeicalWave && SpeicalWave != this)  
        {
            yield return new WaitForEndOfFrame();
        }
        IndicatorsState(true);
        yield return new WaitForSeconds(startDelay);

        IndicatorsState(false);

        // Example: count 3 and spawnRate 0.1 spawns about 0.1, 0.2 and 0.3 seconds after the start
        // delay, each at a randomly chosen spawner, also pausing while another special wave runs.
        for (int i = 0; i < count; i++)
        {
            while (SpeicalWave && SpeicalWave != this)
            {
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(spawnRate);
            spawners[UnityEngine.Random.Range(0, spawners.Length)].Spawn(wayPoints.waypoints, KillMember);
            memberCount++;
        }

        spawning = false;
        // Without waitForDeathMembers the next wave starts as soon as spawning ends.
        if (!waitForDeathMembers || memberCount <= 0)
        {
            NextWave();
        }
    }
    public void KillMember()
    {
        memberCount--;
        // Advancing needs all of these: no living members, waiting enabled, and spawning finished;
        // otherwise the end of WaveRunning handles it.
        if (memberCount > 0 || !waitForDeathMembers || spawning)
        {
            return;
        }
        NextWave();
    }
    private void NextWave()
    {
        if (specialWave && SpeicalWave == this)
        {
            SpeicalWave = null;
        }

        // Disabling the object also stops WaveRunning.
        gameObject.SetActive(false);
        if (endAudio)
        {
            endAudio.Play();
        }
        onComplete.Invoke();

        if (nextWave)
        {
            nextWave.gameObject.SetActive(true);
        }
        else
        {
            // The last main wave in a chain adds one more to the counter.
            if (main)
            {
                VariablesHandler.WaveCount.Update(1, VariableState.StateBehaviour.Add);
            }
        }
    }

    private void IndicatorsState(bool value)
    {
        wayPoints.Indicator.ChangeState(value);
    }

    public void SetNextWave(StaticWave wave)
    {
        nextWave = wave;
    }
    /// <summary>
    /// Clears both static references, which otherwise outlive the wave objects.
    /// </summary>
    public static void ResetData()
    {
        CurrentWave = null;
        SpeicalWave = null;
    }
}
