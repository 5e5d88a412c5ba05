/// <summary>
/// Names the kinds of message the bus carries; NONE is 0, so it is also the default value. The enum
/// fixes only the kind of a message, not its payload, so the data described for each member is an
/// agreement that sender and receiver must keep by hand, and a mismatch shows up only when the
/// receiver reads the data. Every member has an explicit number, so a value does not depend on
/// declaration order, and moving a member keeps its meaning wherever the number is stored or
/// compared. A new member can take 15, the first free number, without renumbering the others. The
/// trailing comma after RefreshIAPData is legal C#, so a member can be added below it without
/// editing that line.
/// </summary>
public enum MessageBusType
{
    NONE=0,
    /// <summary>
    /// Message Bus sent when playerXP change
    /// Message Datas: 1 int object :the value of new playerXP 
    /// </summary>
    XPChanged=1,

    /// <summary>
    /// Message Bus sent when player diamond change
    /// Message Datas: 1 int object :the value of new Diamond 
    /// </summary>
    DiamondChanged=2,

    /// <summary>
    /// Message Bus sent when player Level change
    /// Message Datas: 1 int object :the value of new player Level  
    /// </summary>
    UserLevelChanged=3,
    
    /// <summary>
    /// Message Bus sent when player bought a song
    /// Message Datas: 1 int object :the value of bought songId 
    /// </summary>
    SongBought=4,
    
    /// <summary>
    /// Message Bus sent when update user info
    /// </summary>
    UserInfoUpdated=5,

    /// <summary>
    /// Message Bus sent when change language
    /// Message Datas: 1 int object :the value of language id :
    /// 0 : English (defaut)
    /// 1: Chinese Simple 
    /// 2 : Chinese Traditional
    /// 3 : Jappanese
    /// 4 : Vietnamese
    /// 5 : Korean
    /// </summary>
    LanguageChanged=6,
    
    /// <summary>
    /// Message Bus sent when come back from a push song ranking notification
    /// Message Datas: 1 Dictionary datas :the value of app_scene:song-ranking ;song_id 
    /// </summary>
    ComebackFromPushWithExtraData=7,
     /// <summary>
    /// Message Bus sent when show hide transition screen
    /// Message Datas: 1 var object :the value of value show = true or hide = false and 1 bool object type effect :0, 1, 2 
    /// </summary>
    ShowHideTransition=8,
     /// <summary>
    /// Message Bus sent when show hide loading icon
    /// Message Datas: 1 var object :the value of value show = true or hide = false
    /// </summary>
    ShowHideLoadingIcon = 9,
    /// <summary>
    /// Message Bus sent when resource loading progress change
    /// Message Datas: 1 var object :the value of value progress
    /// </summary> 
    ProgressLoading=10,
    /// <summary>
    /// Message Bus sent when download content file finish
    /// Message Datas: 1 bool object- value result:goto home scene
    /// </summary> 
    LoadingContentFileFinish = 11,

    /// <summary>
    /// Message Bus sent when pick music from local success
    /// Message Datas:none
    /// </summary>
    IOSSelectMusicSongSuccess = 12,
    
    /// <summary>
    /// Message Bus sent when pick music from local success
    /// Message Datas:none
    /// </summary>
    IOSSelectMusicSongFailed=13,
     /// <summary>
    /// Message Bus send to IAP page to refresh data (when bundle is activate)
    /// </summary>
    RefreshIAPData=14,

}
