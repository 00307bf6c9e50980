using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : SceneTest
{
	[Fact]
	public void LevelStartShowsReadyThenGoAndSpawnsTheMarbleTheCameraFollows()
	{
		Level().SpawnPoint = new Vector3(1, 2, 3);
		Host.Frame(0.02f);
		GameObject marquee = GameObject.Find("ReadyTexture");
		Assert.Same(Manager.ReadyTexture, marquee.guiTexture.texture);
		Assert.Equal(new Rect(320, 200, 640, 320), marquee.guiTexture.pixelInset);
		Host.Run(1.9f);
		Assert.Null(Marble);
		Host.Run(0.1f);
		Assert.Same(Manager.GogoTexture, marquee.guiTexture.texture);
		Assert.Equal(new Rect(480, 200, 320, 320), marquee.guiTexture.pixelInset);
		Assert.Equal(MarbleType.Normal, Marble.GetComponent<MarbleScript>().CurrentType);
		Assert.True(Marble.transform.position == new Vector3(1, 2, 3));
		CameraFollowScript camera = Camera.main.GetComponent<CameraFollowScript>();
		Assert.True(camera.transform.position == Marble.transform.position + camera.Offset);
		Host.Run(1);
		Assert.False(marquee);
		Marble.transform.position = new Vector3(5, 2, 3);
		Host.Run(3);
		Assert.True(Vector3.Distance(camera.transform.position, Marble.transform.position + camera.Offset) < 0.01f);
	}
}
