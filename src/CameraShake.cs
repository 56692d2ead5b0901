using UnityEngine;

/// <summary>
/// Jitters position and rotation around where Shake was called, shrinking each frame by the decay.
/// </summary>
public class CameraShake : MonoBehaviour {
	
	private Vector3 originPosition; //一开始要用来做备份（原点）
	private Quaternion originRotation;
	public float shake_decay;	// 晃动时实时衰退（越到后面晃动越小直至停止）。
	public float shake_intensity = 0.01f; //（允许的随机偏移最大值）晃动的烈度
	
	private Vector3 startPos;
	private Quaternion startRotation;
	private float m_shake_decay;
	private float m_shake_intensity = 0.01f;
	public bool IsShake;
	void Update () {
		
		if(IsShake){
			// Offsets are always taken from the saved origin, so jitter does not accumulate.
			transform.position = originPosition + Random.insideUnitSphere * m_shake_intensity;
			transform.rotation = new Quaternion(
				originRotation.x + Random.Range(-m_shake_intensity,m_shake_intensity) * .2f,
				originRotation.y + Random.Range(-m_shake_intensity,m_shake_intensity) * .2f,
				originRotation.z + Random.Range(-m_shake_intensity,m_shake_intensity) * .2f,
				originRotation.w + Random.Range(-m_shake_intensity,m_shake_intensity) * .2f);

			// Decay is per frame, not per second. Intensity stops at zero, where the pose rests on
			// the saved origin until StopShake, which restores the saved pose.
			m_shake_intensity = Mathf.Max(0, m_shake_intensity - m_shake_decay);
		}
	}
	
	public void Shake(){
		originPosition = transform.position;
		startPos 	   = transform.position;
		originRotation = transform.rotation;
		startRotation  = transform.rotation;
		
		m_shake_intensity = shake_intensity;
		m_shake_decay =shake_decay;
		IsShake = true;
	}
	
	public void StopShake(){
		IsShake 	   = false;
		transform.position = startPos;
		transform.rotation = startRotation;
	}
}
