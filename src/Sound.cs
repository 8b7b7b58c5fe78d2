/*
 * Plays a fixed set of effects, each through its own AudioSource and picked by the soundName enum.
 * Start publishes this component in the static instance for other scripts to use. It also enables
 * the music and effect holder objects according to Setting's flags. Play and Stop do nothing while
 * sound is off.
 */
using UnityEngine;
using scutUnity;

public class Sound : MonoBehaviour {

	public static Sound instance;
    public AudioSource select;
    public AudioSource go;
    public AudioSource eat;
    public AudioSource danger;
    public AudioSource juesha;
    public AudioSource win;
	public AudioSource countdown;
    public GameObject BgmGameObject;
    public GameObject SoundGameObject;
    public enum soundName
    {
        select = 1,
		go = 2,
        eat = 3,
        danger = 4,
        juesha = 5,
        win = 6,
		countdown = 7,
    }
	public static soundName moveSound;

	void Start () {
		instance = this;
        BgmGameObject.SetActive(Setting.isBgmOpen);
        SoundGameObject.SetActive(Setting.isSoundOpen);
	}

    public void Play(soundName name)
    {
        if (Setting.isSoundOpen)
        {
            switch (name)
            {
                case soundName.select:
                    select.Play();
                    break;
                case soundName.go:
                    go.Play();
                    break;
                case soundName.eat:
                    eat.Play();
                    break;
                case soundName.danger:
                    danger.Play();
                    break;
                case soundName.juesha:
                    juesha.Play();
                    break;
                case soundName.win:
                    win.Play();
                    break;
			    case soundName.countdown:
				    // Only countdown checks isPlaying, so repeated calls don't restart it, while
				    // every other sound restarts on each call.
				    if(!countdown.isPlaying)countdown.Play();
					break;
            }
        }
    }

	public void Stop(soundName name)
	{
		if (Setting.isSoundOpen)
		{
			switch (name)
			{
			    case soundName.countdown:
				    // Only countdown can be stopped, and only while its playback position is under
				    // 19.5 seconds; after that it plays to the end.
				    if(countdown.isPlaying && countdown.time < 19.5f)countdown.Stop();
					break;
			}
		}
	}

}
