/*
 * Settings panel logic. Start loads volume levels into the three mixer groups and their sliders,
 * and Open refreshes the toggles and the localized id and version text. Slider and toggle handlers
 * write changes straight to PlayerSave, and some also send them to the player profile. The name
 * field filters typed characters and rejects names shorter than three characters. Support mail,
 * account removal and privacy data requests are built from the player id and device info.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace SettingMenu{
	public class Settings: MonoBehaviour
	{
		public static Settings instance;
		[SerializeField]
		Text textId;
		[SerializeField]
		Text textVersion;
		[SerializeField]
		InputField inputName;
		[SerializeField]
		AudioMixerGroup soundGroup;
		[SerializeField]
		AudioMixerGroup effectGroup;
		[SerializeField]
		AudioMixerGroup musicGroup;
		[SerializeField]
		Slider soundSlider;
		[SerializeField]
		Slider effectSlider;
		[SerializeField]
		Slider musicSlider;
		[SerializeField]
		Toggle _fps;
        [SerializeField]
        Toggle notification;
        [SerializeField]
        Toggle notInfo;
        /// <summary>
        /// Set by ChangedName and cleared by CloseSetting, which refreshes the profile only when a
        /// rename happened.
        /// </summary>
        bool changeName = false;

        string tokenUnity;
		void Awake(){
			instance = this;
		}
		void Start () {
            // A stored music volume of 0 is treated as no saved settings, and all three volumes
            // are seeded from the sliders' inspector values.
            if (PlayerSave.GetFloat("VolumeMusic") == 0){
                PlayerSave.SetFloat("VolumeMusic", musicSlider.value);
                PlayerSave.SetFloat("VolumeSound", soundSlider.value);
                PlayerSave.SetFloat("VolumeEffect", effectSlider.value);
            }
            float vol = PlayerSave.GetFloat("VolumeSound");
            soundGroup.audioMixer.SetFloat("setVolume", vol);
            soundSlider.value = vol;

            float music = PlayerSave.GetFloat("VolumeMusic");
            musicGroup.audioMixer.SetFloat("setMusic", music);
            musicSlider.value = music;

            float effect = PlayerSave.GetFloat("VolumeEffect");
            effectGroup.audioMixer.SetFloat("setEffect", effect);
            effectSlider.value = effect;
        }
		public void Open(){
			LangFile ();
			// 30FPS stores 1 for on, while both push keys store 0 for on, so the notification
			// toggles are inverted against their stored values.
			_fps.isOn = PlayerSave.GetInt("30FPS") == 1 ? true : false;
            notification.isOn = PlayerSave.GetInt("ResolutionPush") == 0 ? true : false;
            notInfo.isOn = PlayerSave.GetInt("ResolutionPushInfo") == 0 ? true : false;
        }
		void LangFile(){
			textId.text = LocalizationManager.GetWord("YourId") + " " + PlayerSave.GetString("PlayerID");
			textVersion.text = LocalizationManager.GetWord("Beta")+ " " + LocalizationManager.GetWord("version") + " " + Application.version;
		}
        public void WriteToUs() {
            // The subject is the product name and the body is a single escaped line of device
            // model, name, type, memory, OS and processor count.
            string mail = string.Format("mailto:{0}?subject={1}&body={2}", "support@studio.example", WWW.EscapeURL(Application.productName), WWW.EscapeURL($"Devices_info__devicesModel_{SystemInfo.deviceModel}__devicesName_{SystemInfo.deviceName}__devicesType_{SystemInfo.deviceType}__memorySize_{SystemInfo.systemMemorySize}__devicesSystem_{SystemInfo.operatingSystem}__processorCount_{SystemInfo.processorCount}"));
            Application.OpenURL(mail);
        }
		public void SetLang(string key){
			LocalizationManager.SetLangKey(key);
			LangFile ();
		}
		public void OpenURL(string url){
			Application.OpenURL (url);
		}
		// Функция изменения музыки -- Музыки
		public void VolumeMusic()
		{
            // All three volume handlers check the sound slider's parent, so none of them applies
            // or saves anything while that panel is inactive.
            if (!soundSlider.transform.parent.gameObject.activeSelf) {
                return;
            }
			musicGroup.audioMixer.SetFloat("setMusic", musicSlider.value);
            PlayerSave.SetFloat("VolumeMusic", musicSlider.value);
            PlayerSave.Save();
		}
		// Функция изменения громкости -- Звуков
		public void VolumeSound()
		{
            if (!soundSlider.transform.parent.gameObject.activeSelf) {
                return;
            }
            soundGroup.audioMixer.SetFloat("setVolume", soundSlider.value);
            PlayerSave.SetFloat("VolumeSound", soundSlider.value);
            PlayerSave.Save();
		}
		// Функция изменения громкости -- Эфекты
		public void VolumeEffect()
		{
            if (!soundSlider.transform.parent.gameObject.activeSelf) {
                return;
            }
			effectGroup.audioMixer.SetFloat("setEffect", effectSlider.value);
            PlayerSave.SetFloat("VolumeEffect", effectSlider.value);
            PlayerSave.Save();
		}
		public void SetNameInput(){
			// Only names of three or more characters are sent to the profile. Shorter input
			// flashes red for two seconds instead.
			if (inputName.text.Length >= 3) {
				NetworkAsync.Profile.ProfilePlayer.Set ("Name", inputName.text);
			} else {
				StartCoroutine (RedName ());
			}
		}
        public void ChangedName() {
            changeName = true;
        }
        public void CloseSetting() {
            if (changeName) {
                NetworkAsync.Profile.ProfilePlayer.GetAllData();
                changeName = false;
            }
        }
        IEnumerator RedName(){
			inputName.textComponent.color = Color.red;
			yield return new WaitForSeconds (2);	
			inputName.textComponent.color = Color.white;
		}
		public void SetName(string _name){
			inputName.text = _name;
            UIMenu.instance.namePlayer.text = _name;
		}
		public void SetFps(){
            PlayerSave.SetInt("30FPS", _fps.isOn ? 1 : 0, true);
		}
        public void SetNotification() {
            // The local key and the server field get the same inverted value: toggle on sends 0,
            // off sends 1.
            PlayerSave.SetInt("ResolutionPush", notification.isOn ? 0 : 1, true);
            NetworkAsync.Profile.ProfilePlayer.Set("push_resolution", (notification.isOn ? 0 : 1).ToString());
        }
        public void SetNotificationInfo() {
            PlayerSave.SetInt("ResolutionPushInfo", notInfo.isOn ? 0 : 1, true);
            NetworkAsync.Profile.ProfilePlayer.Set("push_resolution_info", (notInfo.isOn ? 0 : 1).ToString());
        }
        /// <summary>
        /// Returns true when _char occurs at least once in _text.
        /// </summary>
        bool CheckChar(string _text, char _char) {
            int length = 0;
            for (int i = 0; i < _text.Length; i++) {
                if (_text[i] == _char) {
                    length++;
                }
            }
            return length > 0;
        }
        void OnEnable() {
			// Routes every typed character through ValidateInput. A returned '\0' makes the
			// InputField drop the character.
			inputName.onValidateInput += delegate(string s, int i, char c) { return ValidateInput(s, i, c); };
        }
        public char ValidateInput(string text, int charIndex, char addedChar) {
            // Listed punctuation is always rejected. Space, '-' and '_' are rejected once the
            // current text already contains that character, so each can appear only once by
            // typing. When it is absent, the comparison falls back to '+', which is already
            // rejected.
            if (addedChar == '*'
                ||
                addedChar == '!'
                ||
                addedChar == '@'
                ||
                addedChar == '#'
                ||
                addedChar == '$'
                ||
                addedChar == ';'
                ||
                addedChar == ':'
                ||
                addedChar == '%'
                ||
                addedChar == '&'
                ||
                addedChar == '^'
                ||
                addedChar == '?'
                ||
                addedChar == ','
                ||
                addedChar == '{'
                ||
                addedChar == '='
                ||
                addedChar == '+'
                ||
                addedChar == '('
                ||
                addedChar == ')'
                ||
                addedChar == '}'
                ||
                addedChar == '['
                ||
                addedChar == ']'
                ||
                addedChar == '|'
                ||
                addedChar == '/'
                ||
                addedChar == '.'
                ||
                addedChar == '\"'
                ||
                addedChar == '№'
                ||
                addedChar == '<'
                ||
                addedChar == '>'
                ||
                addedChar == (CheckChar(inputName.text, ' ') ? ' ' : '+')
                ||
                addedChar == (CheckChar(inputName.text, '-') ? '-' : '+')
                ||
                addedChar == (CheckChar(inputName.text, '_') ? '_' : '+')
                ) return '\0';
            else
                return addedChar;
        }



        // —-	Скрипты для удаления аккаунта

        public void OpenRemoveAccount() {
            // Confirming runs RemoveAccount, and cancelling just closes the panel.
            PanelOk.Open(LocalizationManager.GetWord("WarningRemoveAccount"), false, RemoveAccount,PanelOk.Close,LocalizationManager.GetWord("UIMenu_46"));
        }

        public void RemoveAccount() {
            PanelOk.Close();
            UIMenu.instance.panelLoadAnswer.SetActive(true);
            StartCoroutine(_Remove());
        }
        IEnumerator _Remove() {
            // The request carries the player id plus an Md5Sum of that id joined with
            // ServerData.secretKey, posted to the currently selected host.
            WWWForm form = new WWWForm();
            form.AddField("idPlayer", PlayerSave.GetString("PlayerID"));
            form.AddField("Hash", Hash.Md5Sum(PlayerSave.GetString("PlayerID") + ServerData.secretKey));
            WWW hs_post = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/ProfilePlayer/remove.php?", form);

            yield return hs_post;
            // On a network error only the loading panel is hidden. Local data is kept.
            if (hs_post.error != null) {
                Debug.Log("There was an error remove account: " + hs_post.error);
                UIMenu.instance.panelLoadAnswer.SetActive(false);
                yield break;
            }
            Debug.Log(hs_post.text);
            // All local saves are wiped before returning to the "load" scene in menu mode, after a
            // 2 s pause.
            PlayerSave.AllDelete();
            yield return new WaitForSeconds(2f);
            ControlGame._typeGame = ControlGame.TypeGame.Menu;
            SceneManager.LoadSceneAsync("load");
        }





        // ——————————————————————————————————————————------—————————————-—————————————————
        // 
        // Скрипты для получения данных
        // 
        // ——————————————————————————————————————————------—————————————-——————————————————


        public void GetPrivacyData(string tokenUnity) {
            // tokenUnity is appended as given, so it must already be in key=value form. The page
            // opens in the system browser with the player id, hash and device identifier.
            this.tokenUnity = tokenUnity;
            string request = "https://studio.example/Server/getPrivacyData.php?";
            request += "idPlayer=" + PlayerSave.GetString("PlayerID");
            request += "&" + tokenUnity;
            request += "&Hash=" + Hash.Md5Sum(PlayerSave.GetString("PlayerID") + ServerData.secretKey);
            request += "&id=" + SystemInfo.deviceUniqueIdentifier;
            Application.OpenURL(request);

        }
    }
}
