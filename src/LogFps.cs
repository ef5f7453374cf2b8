using UnityEngine;

/// <summary>
/// 统计播放帧率
/// 统计播放总时间
/// </summary>
public class LogFps : Singleton<LogFps> 
{
	private double lastInterval;

	private int frames = 0;

	public float fps;

	private float updateInterval = 0.5f;
    
    private bool isKeepTime;

    public bool isCanKeep;

    public float timer;


    void Start ()
	{
		lastInterval = Time.realtimeSinceStartup;
        frames = 0;

    }

	void Update () 
	{ 
		++frames; 

		float timeNow = Time.realtimeSinceStartup; 

		// FPS is averaged over windows of at least 0.5 s of real time, unaffected by timeScale.
		// For example, 30 frames in 0.5 s gives 60.
		if( timeNow > lastInterval + updateInterval ) 
		{ 
			fps = (float)(frames/(timeNow-lastInterval)); 

			frames=0; 

			lastInterval = timeNow; 

		}
        //计时
        if (isKeepTime)
        {
            // Unlike the FPS count, this uses scaled deltaTime.
            timer += Time.deltaTime;
        }
    }

    public void StartKeepTimer()
    {
        isCanKeep = true;
        timer = 0;
    }

    /// <summary>
    /// 计时开关
    /// </summary>
    public void KeepTimer(bool isKeep)
    {
       // Only switches timing on after StartKeepTimer; once GetTimer clears isCanKeep, it only
       // switches timing off until the next StartKeepTimer.
       if (!isKeep || isCanKeep)
        {
            isKeepTime = isKeep;
        }
    }

    /// <summary>
    /// 获取计时器的总时间
    /// </summary>
    public float GetTimer()
    {
        isCanKeep = false;
        return timer;
    }

}
