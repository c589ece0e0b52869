/*
 * Sends gameplay and purchase telemetry as Unity Analytics custom events. Each static method
 * builds a string-keyed parameter dictionary, appends the user id and app version from Common, and
 * posts it. Level results are posted twice: once under a shared event name and once under a
 * per-level name. Purchase balances are read from the PlayerManager singleton at call time, so
 * that singleton must exist before SendPurchaseData runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsManager : MonoBehaviour {

    /// <summary>
    /// Outcome of a level attempt. Its ToString name is what gets sent as the response parameter.
    /// </summary>
    public enum GameRepsonse
    {
        Success, // win
        Failed, // loss
        Departed,
        Shutdown
    }

    /// <summary>
    /// Both events come from the same arguments, and _session is passed through unchanged as a
    /// double.
    /// </summary>
    public static void SendChapterLevelData(ChapterLevel _chapterlevel, GameRepsonse _response,
        double _session, int _score, int _remaining, int _powerups, int _continues)
    {

        // custom event
        string _event = "Levels";
        Dictionary<string, object> _param = new Dictionary<string, object>();

        _param.Add("chapter", _chapterlevel.chapter);
        _param.Add("level", _chapterlevel.level);
        _param.Add("response", _response.ToString());
        _param.Add("session", _session);
        _param.Add("score", _score);
        _param.Add("remaining", _remaining);
        _param.Add("powerups", _powerups);
        _param.Add("continues", _continues);
        _param.Add("user.id", Common.GetUserId());
        _param.Add("app.version", Common.GetApplicationVersion());

        Analytics.CustomEvent(_event, _param);
        Debug.LogWarning("[AnalyticsManager] SendChapterLevelData");

        // custom event by level
        _event = "Chapter_" + _chapterlevel.chapter + "_Level_" + _chapterlevel.level;
        // The per-level event leaves out chapter and level because they are already in the event
        // name; for example, chapter 2 level 5 gives Chapter_2_Level_5.
        _param = new Dictionary<string, object>();

        _param.Add("response", _response.ToString());
        _param.Add("session", _session);
        _param.Add("score", _score);
        _param.Add("remaining", _remaining);
        _param.Add("powerups", _powerups);
        _param.Add("continues", _continues);
        _param.Add("user.id", Common.GetUserId());
        _param.Add("app.version", Common.GetApplicationVersion());

        Analytics.CustomEvent(_event, _param);
    }

    /// <summary>
    /// Reports the item balance as PlayerManager holds it when this runs; _quantity and _cost are
    /// sent as given and take no part in that balance.
    /// </summary>
    public static void SendPurchaseData(GlobalController.Consumables _consumable, int _quantity, float _cost, string _currency)
    {
        // Starts from the gummy balance, and each check below overrides it for one consumable, so
        // a consumable with no matching branch reports the gummy count.
        int _balance = PlayerManager.Instance.Gummies;

        if (_consumable == GlobalController.Consumables.Lives)
        {
            _balance = PlayerManager.Instance.Lives;
        }

        if (_consumable == GlobalController.Consumables.Token)
        {
            _balance = PlayerManager.Instance.Tokens;
        }

        if (_consumable == GlobalController.Consumables.PowerupA)
        {
            _balance = PlayerManager.Instance.StrawberryBlasts;
        }

        if(_consumable == GlobalController.Consumables.PowerupB)
        {
            _balance = PlayerManager.Instance.StarBlast;
        }

        if(_consumable == GlobalController.Consumables.PowerupC)
        {
            _balance = PlayerManager.Instance.LineBlast;
        }

        if(_consumable == GlobalController.Consumables.PowerupD)
        {
            _balance = PlayerManager.Instance.UnicornBlast;
        }

        string _event = "Purchases";
        Dictionary<string, object> _param = new Dictionary<string, object>();

        _param.Add("product.name", _consumable.ToString());
        _param.Add("product.quantity", _quantity);
        _param.Add("product.cost", _cost);
        _param.Add("product.currency", _currency);
        _param.Add("product.balance", _balance);
        // The gummy balance is always sent as well, so a non-gummy product shows both its own
        // balance and the gummy balance.
        _param.Add("gummy.balance", PlayerManager.Instance.Gummies);
        _param.Add("scene", Common.GetScene());
        _param.Add("user.id", Common.GetUserId());
        _param.Add("app.version", Common.GetApplicationVersion());

        Analytics.CustomEvent(_event, _param);
        Debug.LogWarning("[AnalyticsManager] SendPurchaseData");
    }

    /// <summary>
    /// Posts a Redeem event with type QR and a constant code value, plus user id and app version.
    /// </summary>
    public static void SendQRCodeData()
    {
        string _event = "Redeem";
        Dictionary<string, object> _param = new Dictionary<string, object>();

        _param.Add("type", "QR");
        _param.Add("code", "123-123");
        _param.Add("user.id", Common.GetUserId());
        _param.Add("app.version", Common.GetApplicationVersion());

        Analytics.CustomEvent(_event, _param);
        Debug.LogWarning("[AnalyticsManager] SendQRCodeData");
    }
}
