/*
 * At start, sets the attached Image to this business's icon, looked up in the catalog by business
 * name.
 */
using SYRIVO.GameShared;
using UnityEngine.UI;

public class BusinessIcon : BusinessUIComponent 
{
    protected override void OnStart()
    {
        GetComponent<Image>().sprite = SingletonBehaviour<BusinessIconCatalog>.Instance.BusinessIcon(Business.Name);
    }
}
