/*
 * Plays VideoToPlay in a loop on a RawImage. A coroutine adds a VideoPlayer, prepares it, polls
 * once per second until it is ready, then gives Image the player's texture and starts playback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class VedioStreaming : MonoBehaviour
{
	public RawImage 			Image;
    public VideoClip 			VideoToPlay;
	
	private VideoPlayer 		_videoPlayer;
    
	private void Start()
	{
		StartCoroutine(PlayVideo());
	}
    
	private IEnumerator PlayVideo()
	{
        _videoPlayer            = gameObject.AddComponent<VideoPlayer>();
        _videoPlayer.playOnAwake= false;
        _videoPlayer.isLooping  = true;
        _videoPlayer.source     = VideoSource.VideoClip;
        _videoPlayer.clip       = VideoToPlay;
		_videoPlayer.Prepare();

		WaitForSeconds waitTime = new WaitForSeconds(1);
		
		while (!_videoPlayer.isPrepared)
		{
			yield return waitTime;
		}
        
        Image.texture           = _videoPlayer.texture;
        _videoPlayer.Play();

		// With isLooping true, this loop keeps the coroutine alive as long as the video plays and
		// does no other work.
		while (_videoPlayer.isPlaying)
		{
			yield return null;
		}
	}
}
