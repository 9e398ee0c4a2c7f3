/*
 * Points a finger image at the market view's close button or at one business row, and hides it
 * each time the component is enabled. OnEnable gathers the RectTransforms of BusinessRowList's
 * direct children in sibling order, and ShowOnBusinessInfo picks one of them by BusinessIndex.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class MarketViewGuideFinger : SingletonBehaviour<MarketViewGuideFinger> {

    private RectTransform[] BusinessInfoLocations;
    public RectTransform FingerImage;
    public RectTransform CloseButtonLocation;
    public GameObject BusinessRowList;
    /// <summary>
    /// Must lie between zero and the number of rows minus one, or the array lookup in
    /// ShowOnBusinessInfo throws.
    /// </summary>
    public int BusinessIndex = 0;
	const int TOTAL_BUSINESSES = 5;

    void OnEnable() {
        FingerImage.gameObject.SetActive(false);

        var businessInfoLocations = new List<RectTransform>(TOTAL_BUSINESSES);
        foreach (Transform row in BusinessRowList.transform)
        {
            businessInfoLocations.Add(row.gameObject.GetComponent<RectTransform>());
        }
        BusinessInfoLocations = businessInfoLocations.ToArray();

        // A wrong row count is only logged; the array keeps however many rows were found.
        if (BusinessInfoLocations.Length != TOTAL_BUSINESSES)
        {
            Debug.LogError("MarketViewGuideFinger: wrong number of BusinessRows!!");
        }
    }

    public void HideFinger() {
        FingerImage.gameObject.SetActive(false);
    }

    public void ShowOnCloseButton() {
        FingerImage.gameObject.SetActive(true);
        SetFingerPositionRelativeTo(CloseButtonLocation);
    }

    public void ShowOnBusinessInfo() {
        FingerImage.gameObject.SetActive(true);
        SetFingerPositionRelativeTo(BusinessInfoLocations[BusinessIndex]);
    }

    /// <summary>
    /// Places the finger at the centre of the rect's four world corners; corners (0,0), (2,0),
    /// (2,1) and (0,1) sum to (4,2), so the finger lands at (1,0.5).
    /// </summary>
    private void SetFingerPositionRelativeTo(RectTransform buttonRect) {
        Vector3[] currentBoundsWorldspace = new Vector3[4];
        Vector3 avg = Vector3.zero;

        buttonRect.GetWorldCorners(currentBoundsWorldspace);
        foreach (var item in currentBoundsWorldspace) {
            avg += item;
        }
        avg /= 4.0f;
        FingerImage.transform.position = avg;
    }
}
