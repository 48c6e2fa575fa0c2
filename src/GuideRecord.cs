/*
 * Keeps the current guide key and the list of opened guides; json defaults to null, so Create()
 * with no argument yields a new record.
 */
using System.Collections.Generic;
using System;

[Serializable]
public struct GuideRecord {
    public string        guide;
    public List<string>  openedGuide;

    public static GuideRecord Create(string json = null) {
        if (string.IsNullOrEmpty(json)) {
            var guide = new GuideRecord();

            guide.guide        = string.Empty;
            guide.openedGuide  = new List<string>();

            // A new record starts with one opened guide, Guide_Research.
            guide.openedGuide.Add("Guide_Research");

            return guide;
        } else {
            return JJson.FromJson<GuideRecord>(json);
        }
    } //Create

    public string ToJson() {
        return JJson.ToJson(this, true);
    } //ToJson
} //GuideRecord
