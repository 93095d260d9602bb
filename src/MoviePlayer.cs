using UnityEngine;


/// <summary>
/// Holds opening-video settings; the path is relative, with no leading StreamingAssets folder.
/// </summary>
public class MoviePlayer : MonoBehaviour
{
    public string streamingAssetsVideoPath = "/Video/Eternal_Determination_1minver.mp4";

    public Color bgColor = Color.black;
    public FullScreenMovieControlMode fullScreenMovieControlMode = FullScreenMovieControlMode.Hidden;
    public FullScreenMovieScalingMode fullScreenMovieScalingMode = FullScreenMovieScalingMode.AspectFit;

    // Use this for initialization
    void Start()
    {
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Only logs; it is not registered to any event here.
    /// </summary>
    private void OnPlayOpeningMovie(params object[] args)
    {
        Debug.Log("!! MoviePlayer OnPlayOpeningMovie ====");
    }
}
