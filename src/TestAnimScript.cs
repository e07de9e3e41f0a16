/*
 * Animates a small test UI with iTween. On Awake the cabin and island buttons are pushed one
 * button width right and left, and every answer button is scaled to zero. OnShowTopNav slides the
 * two back, and OnAnimAnswersClick grows the answers in a staggered sequence. The starting x
 * values recorded while hiding are the return targets, so hiding must come before showing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestAnimScript : MonoBehaviour
{
    public GameObject cabinBtn;
    public GameObject islandBtn;
    public GameObject UIRoot;
    public List<GameObject> buttons;

    private float _startingCabinX;
    private float _startingIslandX;

    /// <summary>
    /// Horizontal offset in local units used to push the two nav buttons out of place.
    /// </summary>
    private int _btnWidth = 132;

    void Awake()
    {
        Hide();
    }

    // Use this for initialization
    void Start()
    {
    }

    void Hide()
    {
        Vector3 cabinPos = cabinBtn.transform.localPosition;
        Vector3 islandPos = islandBtn.transform.localPosition;

        _startingCabinX = cabinPos.x;
        _startingIslandX = islandPos.x;

        iTween.MoveTo(cabinBtn,
            iTween.Hash("position", new Vector3(_startingCabinX + _btnWidth, cabinPos.y, cabinPos.z), "time", 0,
                "islocal", true));

        iTween.MoveTo(islandBtn,
            iTween.Hash("position", new Vector3(_startingIslandX - _btnWidth, islandPos.y, islandPos.z), "time", 0,
                "islocal", true));

        foreach (var btn in buttons) {
            iTween.ScaleTo(btn, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0));
        }
    }

    public void OnShowTopNav()
    {
        Vector3 cabinPos = cabinBtn.transform.localPosition;
        Vector3 islandPos = islandBtn.transform.localPosition;

        iTween.MoveTo(islandBtn,
            iTween.Hash("position", new Vector3(_startingIslandX, islandPos.y, islandPos.z), "time", 0.3f, "islocal",
                true, "easeType", "easeOutQuart"));

        // The cabin button follows 0.2 s after the island button, and each move lasts 0.3 s.
        iTween.MoveTo(cabinBtn,
            iTween.Hash("position", new Vector3(_startingCabinX, cabinPos.y, cabinPos.z), "time", 0.3f, "delay", 0.2f,
                "islocal", true, "easeType", "easeOutQuart"));
    }

    public void OnAnimAnswersClick()
    {
        float delay = 0;
        GameObject btn;

        for (int i = 0; i < buttons.Count; i++) {
            btn = buttons[i];
            // Each button starts 0.2 s after the previous one: index 3 waits 0.6 s and finishes at
            // 1.0 s, given the 0.4 s duration.
            delay = i*0.2f;
            iTween.ScaleTo(btn, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.4, "delay", delay, "easeType",
                "easeOutBack"));
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Both click handlers only log to the console.
    /// </summary>
    public void OnCabinClick()
    {
        Debug.Log("you clicked the cabin");
    }

    public void OnIslandClick()
    {
        Debug.Log("You clicked the island");
    }
}
