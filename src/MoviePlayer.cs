/*
 * Listens for the PlayOpeningMovie event and logs when it fires; it also holds inspector settings
 * for a StreamingAssets video path, a background colour and full-screen movie control and scaling
 * modes.
 */
using UnityEngine;


public class MoviePlayer : MonoBehaviour
{
    public string streamingAssetsVideoPath = "/Video/Eternal_Determination_1minver.mp4";

    public Color bgColor = Color.black;
    public FullScreenMovieControlMode fullScreenMovieControlMode = FullScreenMovieControlMode.Hidden;
    public FullScreenMovieScalingMode fullScreenMovieScalingMode = FullScreenMovieScalingMode.AspectFit;

    // Use this for initialization
    void Start()
    {
        // Registering in Start and unregistering in OnDestroy ties the handler to this object's
        // lifetime.
        EventManager.instance.RegisterEvent(EventManager.EventID.PlayOpeningMovie, OnPlayOpeningMovie);
    }

    void OnDestroy()
    {
        EventManager.instance.UnRegisterEvent(EventManager.EventID.PlayOpeningMovie, OnPlayOpeningMovie);
    }

    /// <summary>
    /// Answers the opening-movie event; it only logs.
    /// </summary>
    private void OnPlayOpeningMovie(params object[] args)
    {
        Debug.Log("!! MoviePlayer OnPlayOpeningMovie ====");
    }
}
