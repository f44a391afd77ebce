/*
 * Writes the frame rate and Profiler memory figures to a UI Text every frame.
 */
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.UI;

public class UseMemoryDisplay : MonoBehaviour
{
    public Text SystemText;
    // Update is called once per frame
    void Update()
    {
        // Rate of this frame alone: a frame of 0.016 s shows 62.50.
        float FPS = 1f / Time.deltaTime;
        // Shifting by 10 and dividing by 1024 turns bytes into megabytes: 52428800 bytes gives
        // 51200 and then 50.
        float memory = (Profiler.GetTotalAllocatedMemoryLong() >> 10) / 1024.0F;
        // The second figure is reserved memory that is not in use, not the total reserved.
        float ReservedMemory = (Profiler.GetTotalUnusedReservedMemoryLong() >> 10) / 1024.0F;

        SystemText.text = FPS.ToString("0.00") + " FPS" +
                          "\nMemory: " + memory + " / " + ReservedMemory;
    }
}
