/*
 * Shows the business name, with " lvl." and the major level appended when MajorLevelPostFix is set
 * and the business is owned.
 */
using TMPro;

public class BusinessName : BusinessUIComponent 
{
    public bool MajorLevelPostFix;

    protected override void OnBusinessUpdate()
    {
        var name = Business.Name;
        if (MajorLevelPostFix && Data != null)
        {
            name += " lvl." + Economy.Model.BusinessLevels.GetMajorLevel(Data.Level);
        }

        GetComponent<TextMeshProUGUI>().text = name;
    }
}
