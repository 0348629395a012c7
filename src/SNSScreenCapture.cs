/*
 * Captures the screen to a PNG in persistent storage and reads it back as bytes. CaptureScreen
 * deletes any old file, waits two frames, then requests the capture. WaitAndReadImage polls for
 * the file for about two seconds and then reads it, passing null if it never appeared.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class SNSScreenCapture
{
	private const string fileName = "SNSShareScreenCapture.png";
	const float maxWait = 2.0f;

	private static string path { get {
			return Path.Combine(Application.persistentDataPath, fileName);
		} }

	public static bool IsImplemented { get {
			return true;
		} }

	public static IEnumerator CaptureScreen(System.Action finisher)
	{
		if(!IsImplemented)
		{
			yield return null;
			if(null != finisher)
			{
				finisher.Invoke();
			}
			yield break;
		}
		DeleteImageFileIfAny();

		// wait a frame
		yield return null;
		// wait until ready
		yield return null;
		Application.CaptureScreenshot(path);
		if(null != finisher)
		{
			finisher.Invoke();
		}
	}
	public static byte[] ReadImage()
	{
		if(null == path || !File.Exists(path))
		{
			return null;
		}
		return File.ReadAllBytes(path);
	}

	public static IEnumerator WaitAndReadImage(System.Action<byte[]> imageHandler)
	{
		// Seeds the timer with the current frame's delta so this frame counts toward maxWait.
		float wait = Time.deltaTime;
		// wait a frame
		yield return null;
		if(null == path)
		{
			imageHandler(null);
			yield break;
		}
		while(!File.Exists(path))
		{
			wait += Time.deltaTime;
			if(maxWait < wait)
			{
				// On timeout it still tries to read, and ReadImage yields null when the file is
				// absent.
				break;
			}
			yield return null;
		}
		// wait until ready
		yield return null;
		imageHandler(ReadImage());
	}

	public static void DeleteImageFileIfAny()
	{
		if(null == path)
		{
			return;
		}
		File.Delete(path);
	}
}
