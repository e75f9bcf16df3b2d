/*
 * Holds one camera shot's settings and moves them between instances and text. Clone copies them
 * into a new object, and SetParamsWithDiffReport adopts another instance's values while listing
 * what changed. The clipboard pair writes and reads a line-based text form, and import checks a
 * throwaway copy first, so a failed parse leaves this instance untouched.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A192 カメラアニメパラメータ  
/// </summary>
[Serializable]
public class CameraData
{
    public string name;
    public Vector3 cameraPosition;
    public Vector3 targetPosition;
    public float fieldOfView;
    public float clippingPlaneMin;
    public float clippingPlaneMax;
    public string animationName;
    public float moveTime;
    public iTween.EaseType easeType;
    public LANRIVEX.Task.eLANEINDEX laneIndex;
    
    // 複製を作成
    public object Clone(){
        CameraData newData = new CameraData();
        newData.name = name;
        newData.cameraPosition = cameraPosition;
        newData.targetPosition = targetPosition;
        newData.fieldOfView = fieldOfView;
        newData.clippingPlaneMin = clippingPlaneMin;
        newData.clippingPlaneMax = clippingPlaneMax;
        newData.animationName = animationName;
        newData.moveTime = moveTime;
        newData.easeType = easeType;
        return newData;
    }
    
    /// <summary>
    /// Each differing field adds one "field: old -&gt; new" line and takes the new value, and equal
    /// data returns an empty array; for example, fieldOfView 60 against 45 adds "fieldOfView: 60
    /// -&gt; 45".
    /// </summary>
    public string[] SetParamsWithDiffReport(CameraData data){
        List<string> results = new List<string>();

        if(name != data.name){
            results.Add( string.Format("name: {0} -> {1}", name, data.name) );
            name = data.name;
        }
        // Vector3 inequality in Unity is approximate, so very small differences are neither
        // reported nor copied.
        if(cameraPosition != data.cameraPosition){
            results.Add( string.Format("cameraPosition: ({0:0.0},{1:0.0},{2:0.0}) -> ({3:0.0},{4:0.0},{5:0.0})",
                                        cameraPosition.x, cameraPosition.y, cameraPosition.z,
                                        data.cameraPosition.x, data.cameraPosition.y, data.cameraPosition.z) );
            cameraPosition = data.cameraPosition;
        }
        if(targetPosition != data.targetPosition){
            results.Add( string.Format("targetPosition: ({0:0.0},{1:0.0},{2:0.0}) -> ({3:0.0},{4:0.0},{5:0.0})",
                                        targetPosition.x, targetPosition.y, targetPosition.z,
                                        data.targetPosition.x, data.targetPosition.y, data.targetPosition.z) );
            targetPosition = data.targetPosition;
        }
        if(fieldOfView != data.fieldOfView){
            results.Add( string.Format("fieldOfView: {0} -> {1}", fieldOfView, data.fieldOfView) );
            fieldOfView = data.fieldOfView;
        }
        if(animationName != data.animationName){
            results.Add( string.Format("animationName: {0} -> {1}", animationName, data.animationName) );
            animationName = data.animationName;
        }
        if(moveTime != data.moveTime){
            results.Add( string.Format("moveTime: {0:0.0} -> {1:0.0}", moveTime, data.moveTime) );
            moveTime = data.moveTime;
        }
        if(easeType != data.easeType){
            results.Add( string.Format("easeType: {0} -> {1}", easeType, data.easeType) );
            easeType = data.easeType;
        }
        return results.ToArray();
    }

    public string exportForClipboard(){
        string str = string.Empty;
        // Commas in text become underscores because import splits on commas; otherwise a comma in
        // a name would shift every later field.
        str += name.Replace(',', '_')+"\n";
        str += cameraPosition.x+","+cameraPosition.y+","+cameraPosition.z+"\n";
        str += targetPosition.x+","+targetPosition.y+","+targetPosition.z+"\n";
        str += fieldOfView+"\n";
        str += animationName.Replace(',', '_')+"\n";
        str += moveTime+"\n";
        // The ease type is written as its integer value, matching the int.Parse cast on import.
        str += (int)easeType+"\n";
        return str;
    }
    
    public bool importFromClipboard(string str){
        CameraData tempData = new CameraData();
        if(tempData._importFromClipboard(str)){ // 一時クラスのデータにとりあえず反映させて問題なさそうだったらこっちの自分に反映させる
            _importFromClipboard(str);
            return true;
        }
        else{
            return false;
        }
    }
    
    bool _importFromClipboard(string str){
        str = str.Replace("\r\n", "\n");
        // Splitting on both separators yields eleven values in export order; the trailing newline
        // adds an empty token that is ignored.
        string[] strArray = str.Split(new char[]{ ',' ,'\n'});
        int id = 0;
        // Too few values or a non-numeric one throws inside the try and returns false, and fields
        // set before the failure keep their new values.
        try{
            name = strArray[id++];
            cameraPosition.x = float.Parse(strArray[id++]);
            cameraPosition.y = float.Parse(strArray[id++]);
            cameraPosition.z = float.Parse(strArray[id++]);
            targetPosition.x = float.Parse(strArray[id++]);
            targetPosition.y = float.Parse(strArray[id++]);
            targetPosition.z = float.Parse(strArray[id++]);
            fieldOfView = float.Parse(strArray[id++]);
            animationName = strArray[id++];
            moveTime = float.Parse(strArray[id++]);
            easeType = (iTween.EaseType)int.Parse(strArray[id++]);
            return true;
        }
        catch(System.Exception){
            return false;
        }
    }
}
