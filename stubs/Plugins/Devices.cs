// Stand-ins for device plug-ins: the camera filter components, the QR reader, the video player, and the AvoEx AES encryptor (a real AES round trip).
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class CameraFilterPack_Distortion_Water_Drop : MonoBehaviour { public float CenterX = 0, CenterY = 0, WaveIntensity = 1; public int NumberOfWaves = 5; }
public class CameraFilterPack_Distortion_ShockWaveManual : MonoBehaviour { public float PosX = 0.5f, PosY = 0.5f, Value = 0.5f, Size = 1; }
public class CameraFilterPack_FX_EarthQuake : MonoBehaviour { public float Speed = 15, X = 0.008f, Y = 0.008f; }
public class CameraFilterPack_Vision_Rainbow : MonoBehaviour { public float Speed = 1, PosX = 0.5f, PosY = 0.5f, Colors = 0.5f, Vision = 0.5f; }
public class CameraFilterPack_Gradients_NeonGradient : MonoBehaviour { public float Switch = 1, Fade = 1; }

/// <summary>The QR reader is a device: the host raises onQRScanFinished with the text it is given.</summary>
public class QRCodeDecodeController : MonoBehaviour {
	public delegate void QRScanFinished(string str);
	public event QRScanFinished onQRScanFinished;
	public bool IsWorking { get; private set; } = true;
	public void Reset() { IsWorking = true; }
	/// <summary>What the camera would read: the text of a scanned code.</summary>
	public void Scan(string text) { if(IsWorking) onQRScanFinished?.Invoke(text); }
}

namespace UnityEngine.Video {
	public enum VideoSource { VideoClip = 0, Url = 1 }
	/// <summary>Prepares on the next frame and plays; its texture is a blank placeholder.</summary>
	public class VideoPlayer : Behaviour {
		public VideoSource source;
		public string url = "";
		public bool playOnAwake = true, isLooping;
		public bool isPrepared { get; private set; }
		public bool isPlaying { get; private set; }
		public Texture texture { get { return isPrepared ? _texture : null; } }
		Texture _texture = new Texture();
		int _preparedAt = -1;
		public void Prepare() { _preparedAt = Time.frameCount + 1; }
		void Update() { if(_preparedAt >= 0 && Time.frameCount >= _preparedAt) isPrepared = true; }
		public void Play() { isPrepared = true; isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
	}
}

namespace AvoEx {
	/// <summary>AES-256-CBC of UTF-8 text to Base64 and back, with one fixed key for the stand-in.</summary>
	public static class AesEncryptor {
		static readonly byte[] _key = SHA256.HashData(Encoding.UTF8.GetBytes("stand-in key of the AesEncryptor plug-in"));
		public static string Encrypt(string plain) {
			using(Aes aes = Aes.Create()) {
				aes.Key = _key;
				aes.GenerateIV();
				byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), aes.IV);
				byte[] all = new byte[aes.IV.Length + data.Length];
				aes.IV.CopyTo(all, 0);
				data.CopyTo(all, aes.IV.Length);
				return Convert.ToBase64String(all);
			}
		}
		public static string Decrypt(string cipher) {
			// An empty text was never encrypted, so it gives back an empty text.
			if(cipher.Trim().Length == 0) return string.Empty;
			byte[] all = Convert.FromBase64String(cipher.Trim());
			using(Aes aes = Aes.Create()) {
				aes.Key = _key;
				byte[] iv = new byte[16];
				Array.Copy(all, iv, 16);
				return Encoding.UTF8.GetString(aes.DecryptCbc(new ReadOnlySpan<byte>(all, 16, all.Length - 16), iv));
			}
		}
	}
}
