// Stand-in for the GIF player component (UIGif) drawn into an NGUI UITexture: SetGif downloads the file and
// reads its size from the GIF header (logical screen width/height); frames are not decoded, the texture is a
// blank placeholder of that size.
using System.Collections;
using UnityEngine;

public class UIGif : MonoBehaviour
{
	public enum STATE { NONE, LOADING, READY, PLAYING, PAUSE }

	[SerializeField] private UITexture m_Texture;

	public STATE state { get; private set; }

	public int TextureWidth { get { return m_Texture.width; } }
	public int TextureHeight { get { return m_Texture.height; } }

	public IEnumerator SetGif(string path, bool autoPlay, bool resize)
	{
		state = STATE.LOADING;
		using (WWW www = new WWW(path))
		{
			yield return www;
			byte[] b = www.error == null ? www.bytes : null;
			// "GIF87a"/"GIF89a" の後に幅・高さ（リトルエンディアン16bit）
			if (b == null || b.Length < 10 || b[0] != 'G' || b[1] != 'I' || b[2] != 'F')
			{
				state = STATE.NONE;
				yield break;
			}
			int w = b[6] | (b[7] << 8);
			int h = b[8] | (b[9] << 8);
			m_Texture.mainTexture = new Texture2D(w, h);
			if (resize)
			{
				m_Texture.width = w;
				m_Texture.height = h;
			}
		}
		state = autoPlay ? STATE.PLAYING : STATE.READY;
	}
}
