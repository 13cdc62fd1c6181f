/*
 * Tracks one tutorial's progress as an index into its static steps. The index moves through
 * NextStep, directly or through BoxTapped, and reaching the step count fires the finished
 * callback, clears the controller's current tutorial and saves the tutorial state. Only a finished
 * flag is saved, "1" or "0", so loading restores either the end or step 0 and partial progress
 * restarts from the first step.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class TutorialData
{
    public TutorialStaticData StaticData;

    /// <summary>
    /// Invoked only from NextStep, once the index reaches the step count.
    /// </summary>
    private Action tutorialFinishedCallback;

    private int currentTutorialStep;

    public TutorialData(Action _tutorialProgressedCallback, TutorialStaticData _staticData) {
        this.tutorialFinishedCallback = _tutorialProgressedCallback;
        this.StaticData = _staticData;
    }

    #region Properties

    public int CurrentStep {
        get {
            return this.currentTutorialStep;
        }
    }
    #endregion
    #region Save / Load JSON data

    public string SaveToJSON() {
        return MiniJSON.JsonEncode(new Hashtable(this.SaveToJSONInternal(false)));
    }

    public Dictionary<string, object> SaveToJSONObject() {
        return this.SaveToJSONInternal(true);
    }

    public Dictionary<string, object> SaveToJSONInternal(bool asObject) {
        return new Dictionary<string, object>() {
            { "Finished", this.currentTutorialStep == this.StaticData.Steps.Count ? "1" : "0" }
        };
    }

    public void LoadFromJSON(string json) {
        if (json != null) {
            Hashtable data = (Hashtable)MiniJSON.JsonDecode(json);

            if (data != null) {
                this.LoadFromJSONInternal(data);
            }
        }
    }

    public void LoadFromJSONObject(object json) {
        if (json != null && json is Dictionary<string, object>) {
            Dictionary<string, object> data = json as Dictionary<string, object>;
            this.LoadFromJSONInternal(new Hashtable(data));
        }
    }

    private void LoadFromJSONInternal(Hashtable data) {
        if (data != null && data.ContainsKey("Finished")) {
            // A value of 1 maps to the step count; any other number maps to 0, and a non-numeric
            // value makes int.Parse throw.
            this.currentTutorialStep = int.Parse(data["Finished"].ToString()) == 1 ? this.StaticData.Steps.Count : 0;
        }
    }
    #endregion
    #region Progression

    public bool IsFinished() {
        return this.currentTutorialStep >= this.StaticData.Steps.Count;
    }

    public bool IsNeededNowForScreen(string name) {
        // The bounds check keeps the step lookup in range, so a finished tutorial never matches a
        // screen.
        if (CurrentStep >= 0 && CurrentStep < this.StaticData.Steps.Count && this.StaticData.Steps[CurrentStep].ScreenToTriggerOn.Equals(name)) {
            return true;
        }
        
        return false;
    }

    public void NextStep() {
        this.currentTutorialStep++;

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:" + this.StaticData.TutorialType.ToString() + ":" + this.CurrentStep.ToString());

        // Order is callback, then clearing the controller's tutorial, then saving the state.
        if (this.IsFinished() && this.tutorialFinishedCallback != null) {
            this.tutorialFinishedCallback();
            TutorialController.Instance.SetCurrentTutorial(null);
            TdF.Player.PlayerProfile.Instance.SaveTutorialStateData(null, true);
        }
    }

    public void BoxTapped() {
        // Steps that need a special action are not advanced by a tap; those need NextStep called
        // elsewhere.
        if (CurrentStep >= 0 && CurrentStep < this.StaticData.Steps.Count && !this.StaticData.Steps[CurrentStep].IsSpecialActionNeeded) {

            NextStep();
        }
    }
    #endregion
}
