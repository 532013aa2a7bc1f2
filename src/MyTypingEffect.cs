/*
 * Types a text into this object's Text component over time, playing a sound for each character.
 * Awake takes the text from the current level's mission brief when the GameManager is initialized.
 * StartTween, which runs on enable when _playOnAwake is set, splits the text according to
 * _effectMode and runs WriteText. WriteText appends one character per step and invokes
 * _tweenFinished at the end. Word and WordLetter modes show one word at a time and clear the box
 * between words, while Letter mode builds up the whole string.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.UI;

public class MyTypingEffect : MonoBehaviour {
	[Space(10), TextArea, SerializeField] private string  _text;
	[SerializeField, Space(10)]					  private Effect _effectMode;
	[SerializeField]                              private bool  _playOnAwake;
    [SerializeField, Tooltip("Converts all text to Uppercase.")]
    private                                                      bool  _forceUppercase;

	[SerializeField, Header("Delay Controls"), Tooltip("Initial delay before typing starts.")]
	private float _startDelay;
	[SerializeField] private float _letterDelay;
	[SerializeField] private float _wordDelay;

	[SerializeField, Header("Typing Sounds")]
	private AudioClip[] _sounds;

	[SerializeField] private UnityEvent _tweenFinished;

	private int _lastSoundIndex = -1;
	/// <summary>
	/// Progress counters shared across WriteText's steps; StartTween does not reset them.
	/// </summary>
	private int _wordIndex;
	private int _letterIndex;

	private Text _textBox;
    private AudioSource _audioPlayer;
    private enum Effect
	{
		WordLetter,
		Word,
		Letter
	}

	void Awake()
	{
        _audioPlayer = GetComponent<AudioSource>();
        // An AudioSource is added when none exists, so PlaySound has a player.
        if (_audioPlayer == null) _audioPlayer = gameObject.AddComponent<AudioSource>();
		_textBox = GetComponent<Text>();
		var gameManager = Singleton<GameManager>.Instance;
		if (gameManager.Initialized)
			_text = gameManager.CurrentLevelData.Mission.Brief;
	}

	void OnEnable() {
		if (!_playOnAwake)
			return;
		StartTween();
	}

	string ConvertToUpperCase(string text) {
		if (_forceUppercase)
			text = text.ToUpper();

		return text;
	}

	void PlaySound()
	{
		// With no sounds configured, typing is silent.
		if (_sounds.Length <= 0)
			return;

		var soundIndex = GenerateNumber();
		_audioPlayer.PlayOneShot(_sounds[soundIndex]);
		_lastSoundIndex = soundIndex;
	}

	int GenerateNumber()
	{
		// With one clip there is no different index to find, so 0 is returned instead of retrying.
		if (_sounds.Length == 1)
			return 0;		
		var generatedNumber = Random.Range(0, _sounds.Length);
		// Get another number if the generated number is equal to the last number
		if (generatedNumber == _lastSoundIndex)
			return GenerateNumber();
		return generatedNumber;
	}

	string[] SplitTextIntoWordUsingSpaceAsDelimiter()
	{
		// If mode is letter return the string in an array
		return _effectMode == Effect.Letter ? new[] { ConvertToUpperCase(_text) }
				: ConvertToUpperCase(_text).Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
	}

	IEnumerator WriteText(string[] text)
	{
		// Letter mode always yields one block, and a word mode whose text has no spaces also takes
		// this branch and types the text whole.
		var isOneBlock = text.Length == 1;
		// Initial delay
		yield return new WaitForSeconds(_startDelay);
		// If there is only one entry, no need to use loop for string splitting
		if (isOneBlock)
		{
			while (_letterIndex < text[0].Length)
			{
                var characterToAdd = text[0].Substring(_letterIndex, 1);
                _textBox.text += characterToAdd;
				_letterIndex++;
				PlaySound();
				// Add some space before next word
				if (characterToAdd == " ")
				{
					yield return new WaitForSeconds(_wordDelay);
				}
				else
				{
					yield return new WaitForSeconds(_letterDelay);
				}
			}
		}
		else
		{
			while (_wordIndex < text.Length)
			{
			    // Each word is typed one letter at a time into the emptied box.
			    var characterToAdd = text[_wordIndex].Substring(_letterIndex, 1);
                _textBox.text += characterToAdd;
                _letterIndex++;
			    PlaySound();
                // Let's Start Another Word.
                if (_letterIndex >= text[_wordIndex].Length)
                {
                    _wordIndex++;
                    _letterIndex = 0;
                    // After a word's last letter the box holds it for _wordDelay, then clears; "GO
                    // NOW" shows G, GO, then N, NO, NOW, and the box ends empty.
                    yield return new WaitForSeconds(_wordDelay);
                    _textBox.text = string.Empty;
                }
                else
                {
                    yield return new WaitForSeconds(_letterDelay);
                }
			}
            
		}
		// Runs once, after the final character's delay.
		_tweenFinished.Invoke();
	}

	void StartTween()
	{
		var words = SplitTextIntoWordUsingSpaceAsDelimiter();
		StartCoroutine(WriteText(words));
	}
}
