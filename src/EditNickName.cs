/*
 * Lets the player build a leaderboard nickname from a first-name list, a second-name list and a
 * digit string. Init copies the stored name's ids and digits into local fields and shows their
 * localized texts; the two scroll lists then call SetFirstName and SetSecondName, and SetNumber
 * checks typed digits. Only OnConfirm writes the three local values back through SetUserName;
 * OnClose drops them.
 */
using UnityEngine;
using Framework.UI;
using Framework;
using TMPro;
using Framework.Localization;

public class EditNickName : View
{
    public GameObject closeBtn;
    public GameObject firstNameScrollRect;
    public GameObject secondNameScrollRect;
    public TextMeshProUGUI firstName;
    public TextMeshProUGUI secondName;
    public TextMeshProUGUI numberDigit;
    int firstUserName;
    int secondUserName;
    string number;

    public override void Init(IViewInfo viewInfo) {
        base.Init(viewInfo);
        // The view info must be an EditNickNameViewInfo, or the cast yields null and reading
        // isFirstTime throws.
        bool isFirstTime = (viewInfo as EditNickNameViewInfo).isFirstTime;

        if (isFirstTime)
        {
            // On first naming the stored name is replaced by a fresh LeaderboardName before its
            // fields are read below.
            Manager<IXSARIA.LeaderboardManager>.Instance.UserName = new IXSARIA.LeaderboardName();
        }

        firstUserName = Manager<IXSARIA.LeaderboardManager>.Instance.UserName.firstNameId;
        secondUserName = Manager<IXSARIA.LeaderboardManager>.Instance.UserName.lastNameId;
        number = Manager<IXSARIA.LeaderboardManager>.Instance.UserName.nameDigit;
        // Text keys count from 1 and are padded to two digits: id 0 gives firstName01, id 9 gives
        // firstName10.
        firstName.text = LocalizationManager.GetText("Leaderboard", "firstName" + (Manager<IXSARIA.LeaderboardManager>.Instance.UserName.firstNameId + 1 < 10 ? "0" : string.Empty) + (Manager<IXSARIA.LeaderboardManager>.Instance.UserName.firstNameId + 1) );
        secondName.text = LocalizationManager.GetText("Leaderboard", "secondName" + (Manager<IXSARIA.LeaderboardManager>.Instance.UserName.lastNameId + 1 < 10 ? "0" : string.Empty) + (Manager<IXSARIA.LeaderboardManager>.Instance.UserName.lastNameId + 1) );
        numberDigit.text = Manager<IXSARIA.LeaderboardManager>.Instance.UserName.nameDigit;
        // The close button is hidden on first naming, so that flow can only end through OnConfirm.
        closeBtn.SetActive(!isFirstTime);
    }

    public void ActivateFirstScroll()
    {
        firstNameScrollRect.SetActive(!firstNameScrollRect.activeSelf);
        secondNameScrollRect.SetActive(false);
    }

    public void ActivateSecondScroll()
    {
        secondNameScrollRect.SetActive(!secondNameScrollRect.activeSelf);
        firstNameScrollRect.SetActive(false);
    }

    public void SetFirstName(int _id) {
        firstName.text = LocalizationManager.GetText("Leaderboard", "firstName" + (_id + 1 < 10 ? "0" : string.Empty) + (_id + 1));
        firstUserName = _id;
        ActivateFirstScroll();
    }

    public void SetSecondName(int _id) {
        secondName.text = LocalizationManager.GetText("Leaderboard", "secondName" + (_id + 1 < 10 ? "0" : string.Empty) + (_id + 1));
        secondUserName = _id;
        ActivateSecondScroll();
    }

    public void SetNumber()
    {
        var value = numberDigit.text;

        // Text outside the manager's allowed length is reverted to the last accepted digits rather
        // than kept.
        if(value.Length < Manager<IXSARIA.LeaderboardManager>.Instance.minNameDigit || value.Length > Manager<IXSARIA.LeaderboardManager>.Instance.maxNameDigit)
        {
            numberDigit.text = number;
        }
        else
        {
            number = value;   
        }
    }

    public void OnConfirm() {
        Manager<IXSARIA.LeaderboardManager>.Instance.SetUserName(firstUserName, secondUserName, number);
        UIManager.CloseView(this);
    }

    public void OnClose() {
        UIManager.CloseView(this);
    }
}
