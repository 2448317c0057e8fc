/*
 * Tells EditNickName whether this is the player's first naming.
 */
using Framework.UI;

public class EditNickNameViewInfo : IViewInfo
{
    public bool isFirstTime;

    public EditNickNameViewInfo(bool isFirstTime)
    {
        this.isFirstTime = isFirstTime;
    }
}
