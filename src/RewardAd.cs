using System.Collections.Generic;
using UnityEngine;

public class RewardAd : MonoBehaviour
{
    string iosAppID = "YOUR_IOS_VUNGLE_APP_ID",androidAppID = "YOUR_ANDROID_VUNGLE_APP_ID";
    public Dictionary<string,bool> placements = new Dictionary<string,bool>(){{"YOUR_PLACEMENT_ID_1",false},{"YOUR_PLACEMENT_ID_2",false},{"YOUR_PLACEMENT_ID_3",false}};
    
    public List<string> placementIdList;
    

    public int initState = 0;
    private void OnLevelWasLoaded(int scenelevel)
    {
        if(initState == 0){
            Destroy(this.gameObject);
            return;
        } 
        if(initState == 1){
            InitializeVungle();
            initState = 2;
        }
    }

    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
        initState = 1;
    }

    public void InitializeVungle()
    {
        #if UNITY_ANDROID
                string appID = androidAppID;
        #else
                string appID = iosAppID;
        #endif
        
                Vungle.init (appID);
        
                placementIdList = new List<string> (placements.Keys);
        
        
                Vungle.onAdStartedEvent += (placementID) => {
                };
        
                Vungle.onAdFinishedEvent += (placementID, args) => {
                    int n = 0;
                    if(args.IsCompletedView == true)
                    {
                        n += 2;
                    }
                    if(args.WasCallToActionClicked == true)
                    {
                        n += 2;
                    }
                    manager.instance.Revive(n);
                };
        
                Vungle.adPlayableEvent += (placementID, adPlayable) => {
                    placements[placementID] = adPlayable;
                };
        
                Vungle.onInitializeEvent += () => {
                };
        
    }
    public void ShowRewardPrompt()
    {
        if(placements[placementIdList[0]])
        {
            Vungle.playAd(new Dictionary<string,object>(){
                    {"alertTitle","注意"},
                    {"alertText","观看完且下载可满血复活，确定现在离开吗?"},
                    {"closeText","离开"},
                    {"continueText","继续观看"},
                }, placementIdList[0]);
        }
    }
}
