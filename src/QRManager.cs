/*
 * Turns a finished QR scan into in-game rewards. Start subscribes QrScanFinished to the decode
 * controller's scan event. QrScanFinished builds a query from the escaped device identifier,
 * scanned text, app version and a spend value, then starts a web-request coroutine. The JSON reply
 * becomes _response, and SetRewards turns each positive count into a Reward entry in a fixed
 * order. Cycle then shows and credits one reward at a time, and the prompt's callback advances
 * _index and restarts Cycle until the list runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QRManager : MonoBehaviour
{
    /// <summary>
    /// Shape of the server's JSON reply. JsonUtility matches keys to these field names, so a key
    /// missing from the reply leaves its field at false or 0.
    /// </summary>
    [Serializable]
    public class QrReturn
    {
        public bool answer;
        public int gummies;
        public int lives;
        public int powerupa;
        public int powerupb;
        public int powerupc;
        public int powerupd;
        public int token;

        public QrReturn()
        {

        }
    }

    /// <summary>
    /// One consumable and how many of it to grant, built by SetRewards from a positive count in the
    /// reply.
    /// </summary>
    [Serializable]
    public class Reward
    {
        public GlobalController.Consumables _consumable;
        public int _quantity;
    }

    public QRCodeDecodeController e_qrController;
    /// <summary>
    /// The rewards server that answers each scanned code.
    /// </summary>
    public string _serverUrl = "http://qr-rewards.example/";
    public QrReturn _response = new QrReturn();
    /// <summary>
    /// Position in _rewards of the reward being shown. SetRewards resets it to 0, and only
    /// Callback_RewardCollected advances it.
    /// </summary>
    private int _index;
    public List<Reward> _rewards = new List<Reward>();

    // Use this for initialization
    void Start()
    {
        // With no decode controller assigned, no scan ever reaches this component.
        if (e_qrController != null)
        {
            e_qrController.onQRScanFinished += new global::QRCodeDecodeController.QRScanFinished(QrScanFinished);
        }
    }

    void QrScanFinished(string dataText)
    {
        print("data; " + dataText);

        // Each parameter is URL-escaped so characters in the scan or identifier cannot break the
        // query string. _serverUrl is appended unescaped and must already end where a query string
        // may begin.
        string _udid = WWW.EscapeURL(SystemInfo.deviceUniqueIdentifier);
        string _build_version = WWW.EscapeURL(Application.version);
        string _spend = "123";
        string _qr = WWW.EscapeURL(dataText);


        string _complete = _serverUrl + "?udid=" + _udid + "&qr=" + _qr + "&appversion=" + _build_version + "&AppSpend=" + _spend;
        StartCoroutine(GetQRResponseFromServer(_complete));
    }

    private string StripAndClean(string _s)
    {
        _s = _s.ToLower();

        return _s;
    }

    IEnumerator GetQRResponseFromServer(string _url)
    {
        WWW _www = new WWW(_url);
        yield return _www;

        print("server response: " + _www.text);
        // A failed request has no answer to read.
        _response = string.IsNullOrEmpty(_www.error) ? JsonUtility.FromJson<QrReturn>(_www.text) : null;
        // Disposed only after _www.text has been read for parsing above.
        _www.Dispose();
        if (_response == null)
        {
            CommonUI.Instance.ShowBasicPrompt("Oh no!", "The code could not be checked. Try again later!");
            yield break;
        }
        SetRewards();
    }

    private bool BoolConvert(string _answer)
    {
        if(_answer == "yes")
        {
            return true;
        }

        return false;
    }

    void SetRewards()
    {
        // A reply whose answer is false, or lacks the key, shows the expired-code prompt and
        // grants nothing. The previous _rewards list is left as it was.
        if(!_response.answer)
        {
            CommonUI.Instance.ShowBasicPrompt("Oh no!", "The code you have scanned is no longer valid. Try finding another one!");
            return;
        }

        // Clearing and resetting here starts a fresh sequence, so a new valid scan replaces any
        // rewards from the last one.
        _rewards.Clear();
        _index = 0;

        // Rewards are queued in this fixed order whatever the JSON order: gummies, lives, token,
        // then power-ups A to D. Zero or negative counts are skipped. For example, answer true
        // with gummies 5 and token 1 gives two entries, gummies then token.
        if (_response.gummies > 0)
        {
            Reward _tempGummy = new Reward();
            _tempGummy._consumable = GlobalController.Consumables.Gummies;
            _tempGummy._quantity = _response.gummies;
            _rewards.Add(_tempGummy);
        }

        if (_response.lives > 0)
        {
            Reward _tempLife = new Reward();
            _tempLife._consumable = GlobalController.Consumables.Lives;
            _tempLife._quantity = _response.lives;
            _rewards.Add(_tempLife);
        }

        if (_response.token > 0)
        {
            Reward _tempToken = new Reward();
            _tempToken._consumable = GlobalController.Consumables.Token;
            _tempToken._quantity = _response.token;
            _rewards.Add(_tempToken);
        }

        if (_response.powerupa > 0)
        {
            Reward _tempPowerupA = new Reward();
            _tempPowerupA._consumable = GlobalController.Consumables.PowerupA;
            _tempPowerupA._quantity = _response.powerupa;
            _rewards.Add(_tempPowerupA);
        }

        if (_response.powerupb > 0)
        {
            Reward _tempPowerupB = new Reward();
            _tempPowerupB._consumable = GlobalController.Consumables.PowerupB;
            _tempPowerupB._quantity = _response.powerupb;
            _rewards.Add(_tempPowerupB);
        }

        if (_response.powerupc > 0)
        {
            Reward _tempPowerupC = new Reward();
            _tempPowerupC._consumable = GlobalController.Consumables.PowerupC;
            _tempPowerupC._quantity = _response.powerupc;
            _rewards.Add(_tempPowerupC);
        }

        if (_response.powerupd > 0)
        {
            Reward _tempPowerupD = new Reward();
            _tempPowerupD._consumable = GlobalController.Consumables.PowerupD;
            _tempPowerupD._quantity = _response.powerupd;
            _rewards.Add(_tempPowerupD);
        }

        // If every count was zero, Cycle still runs but finds _index 0 >= Count 0 and ends without
        // a prompt.
        StartCoroutine(Cycle());
    }

    /// <summary>
    /// Its name is passed as a string to ShowRewardPrompt along with this GameObject. Renaming it
    /// without changing that string breaks the chain to the next reward.
    /// </summary>
    public void Callback_RewardCollected()
    {
        _index++;

        StartCoroutine(Cycle());
    }

    IEnumerator Cycle()
    {
        // The half-second pause separates one prompt from the next.
        yield return new WaitForSeconds(0.5f);
        if (_index >= _rewards.Count)
        { 
            yield break;
        }

        // Credited here, so the prompt is told not to credit it again.
        CommonUI.Instance.ShowRewardPrompt(_rewards[_index]._consumable, _rewards[_index]._quantity, this.gameObject, "Callback_RewardCollected", false);

        // The reward is credited and saved as soon as its prompt appears, before the player
        // collects it.
        PlayerManager.Instance.IncreaseUserConsumables(_rewards[_index]._consumable, _rewards[_index]._quantity);
        PlayerManager.Instance.SavePlayerData();
    }

}
