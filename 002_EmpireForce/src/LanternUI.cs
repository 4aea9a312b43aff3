/*
 * Shows a question with up to four answer buttons and sends the chosen answer, tagged with the id
 * passed to Init, through EvtAnswerLantern. The panel closes only when that event calls back.
 */
using System;

using AppFrameWork;
using CustomPlugins.Timer;
using EmpireForce;
using EZProtocol;
using UnityEngine;


public class LanternUI : CocUIBase
{
    public UILabelEx lblQuestion;
    public UILabelEx[] lblAnswer;
    public GameObject[] objBtn;
    public UICenterGrid centerGrid;
    private int mID;

    public void Init(int id, string qustionString, string[] answerString)
    {
        Open(true);
        lblQuestion.text = qustionString;
        mID = id;

        // Hides all four buttons first so buttons left from a longer earlier question stay hidden.
        // More than four answers, or arrays shorter than four, throw IndexOutOfRangeException.
        for (int i = 0; i < 4; i++)
        {
            objBtn[i].SetActive(false);
        }

        for (int i = 0; i < answerString.Length; i++)
        {
            lblAnswer[i].text = answerString[i];
            // Integer Random.Range excludes its maximum, so names run 0 to 9 and can repeat.
            objBtn[i].name = UnityEngine.Random.Range(0, 10).ToString();
            objBtn[i].SetActive(true);
        }
        centerGrid.sorted = true;
        centerGrid.repositionNow = true;
    }

    void OnClickClose()
    {
        gameObject.SetActive(false);
    }

    void OnClick01()
    {
        OnClickClaim(1);
    }

    void OnClick02()
    {
        OnClickClaim(2);
    }

    void OnClick03()
    {
        OnClickClaim(3);
    }

    void OnClick04()
    {
        OnClickClaim(4);
    }

    /// <summary>
    /// The index is one-based, so the first button sends 1.
    /// </summary>
    void OnClickClaim(int index)
    {
        new EvtAnswerLantern(mID, index, OnClickClaimCallBack);
    }

    void OnClickClaimCallBack()
    {
        Close();
    }
}
