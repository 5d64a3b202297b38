/*
 * Reveals text on the attached UILabel one character at a time. Write stores the text and resets
 * the clock. Update adds at most one character per frame, each once 1/speed seconds have passed,
 * with an extra 5/speed pause after a period, newline, exclamation or question mark.
 */
using UnityEngine;

public class WrittingEffect : MonoBehaviour {
	
	public int speed = 45;
	private string originalText =string.Empty;
	private string currentText = string.Empty;
	
	private UILabel label;
	private int offset = 0;
	
	private float lastChangedTime;
	
	private char currentChar;
	
	// Use this for initialization
	void Start () {
		currentText = string.Empty;
	}

	public void Write (string text) {
		originalText = text;
		currentText = string.Empty;
		
		lastChangedTime = Time.time;
		
		offset = 0;
	}
	
	void Update()
	{
		if (label == null)
        {
			label = gameObject.GetComponent<UILabel>();
		}
		
		// 현재 글리피의 인덱스가 총 글리피 갯수를 넘지 않는다면
		if(originalText.Length > offset)
		{
			// 이전에 바뀐시간이 1/speed를 넘는다면
			if(Time.time - lastChangedTime > 1.0f/speed)
			{
				// Advancing by the step instead of setting it to Time.time keeps the pace near
				// speed characters per second: speed 45 gives about 0.022 s per character and
				// about 0.11 s extra after a period.
				lastChangedTime += 1.0f/speed;
				currentChar = originalText[offset];
				
				// 쉬는 시간
				if(currentChar == '.' || currentChar == '\n' || currentChar == '!' || currentChar == '?')
				{
					lastChangedTime += 5.0f/speed;
				}
				
				offset++;
				currentText = originalText.Substring(0, offset);
				label.text = currentText;
			}
		}
	}
}
