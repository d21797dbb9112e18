/*
 * Sets progress to the whole seconds of unscaled play time while the game runs, and reports
 * completion once.
 */
using UnityEngine;

[AddComponentMenu("Missions/TimeLive")]
public class TimeLiveMission : Mission
{
    public float realTime = 0;
    public void Update()
    {  
        if (Time.timeScale > 0f && Menu.instance.beStarted)
        {
            // Dividing by timeScale undoes slow motion, so at scale 0.5 a 0.01 s frame adds 0.02
            // s.
            realTime += Time.deltaTime / Time.timeScale;
            CurAmount = (int)realTime;
            if (IsFinished() &&!hasShownBanner)
            {
                hasShownBanner = true;
                if(!LevelTaskManager.GetInstance().FinishedTask(this))
                    MissionManager.Singleton.FinishedMission(this);
            }
        }
    }
}
