/*
 * Gathers app and device details once at construction and posts them as multipart forms to a fixed
 * analytics endpoint. There are two kinds of post: an install report, and event reports tagged
 * with an EProcType description and two free-text parameters. Each request carries a classVersion
 * header, and its XML reply is parsed into XRequestResult. A PlayerPrefs entry stores the app
 * version whose install was acknowledged with result code 1, and checkSendInstall compares it with
 * the current version. The coroutine variants run on the MonoBehaviour given to the constructor;
 * the Async-named variants loop until the request is done before returning.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class JALNEBEXProc
{
    /// <summary>
    /// Sent as the classVersion header on every request built in this class.
    /// </summary>
    public const int ClassVersion = 1;

    /// <summary>
    /// All requests in this class post to this one endpoint.
    /// </summary>
    private const string jalnebex_webAddress = @"http://www.gamestats.example/wpost/unity_game/";

    /// <summary>
    /// Serves as the value of form field p for install reports, and also as the PlayerPrefs key
    /// that holds the acknowledged version.
    /// </summary>
    private const string proc_SendInstall = @"jalnebex_sendInstall";
    /// <summary>
    /// Value of form field p for event reports.
    /// </summary>
    private const string proc_SendProcess = @"jalnebex_sendProcess";

    public const bool DEBUG = true;

    /// <summary>
    /// These identity fields are filled once in the constructor and reused unchanged in every form.
    /// </summary>
    private string _app;
    private string _appVersion;
    private string _appName;

    private string _platform;
    private string _platformVersion;

    private string _deviceID;
    private string _deviceName;
    private string _deviceModel;
    private string _deviceLanguage;

    /// <summary>
    /// Host for the coroutines started by SendInstall and SendProc; this class is not a
    /// MonoBehaviour, so it needs one to start coroutines.
    /// </summary>
    private MonoBehaviour _object;

    public bool PASSIVE_UNITY_EDITOR = true;

    /// <summary>
    /// JALNEBEX Analysis Class
    /// </summary>
    /// <param name="_anyObject">XMonoBehaviour objesi veya herhanbi bir MonoBehaviour'dan turemis class</param>
    public JALNEBEXProc(MonoBehaviour _anyObject, bool autoSendInstall = true)
    {
        _app = Application.identifier;
        _appVersion = Application.version;
        _appName = Application.productName;

        // The platform is always reported as Android. On an Android device the version is the
        // SDK_INT read below, so level 26 is sent as "API 26"; elsewhere it stays "-".
        _platform = "Android";
        _platformVersion = "-";

        if (Application.platform == RuntimePlatform.Android)
            using (AndroidJavaClass sdk_version = new AndroidJavaClass("android.os.Build$VERSION"))
                _platformVersion = "API " + sdk_version.GetStatic<int>("SDK_INT");
   
        // deviceName is read inside a try, so a throwing read falls back to "-".
        _deviceID = SystemInfo.deviceUniqueIdentifier;
        try{
            _deviceName = SystemInfo.deviceName;
        }catch(System.Exception){
            _deviceName = "-";
        }
        _deviceModel = SystemInfo.deviceModel;
        // Stores the member name of the system language, for example English, not its number.
        _deviceLanguage = System.Enum.GetName(typeof(SystemLanguage), Application.systemLanguage);

        _object = _anyObject;

        // With autoSendInstall true, the install report starts at once unless this version was
        // already acknowledged; pass false to send it later yourself.
        if (autoSendInstall && !checkSendInstall())
        {
            SendInstall();
        }
    }

    public bool checkSendInstall()
    {
        // True only when the stored version equals the current Application.version. For example,
        // stored 1.2 and current 1.3 gives false, so an update is reported again as an install.
        if(PlayerPrefs.HasKey(proc_SendInstall) && PlayerPrefs.GetString(proc_SendInstall)==_appVersion)
            return true;
        return false;
    }

    /// <summary>
    /// JALNEBEXProc class obje oturum suresi icerisinde sadece bir kez gonderilmesi gereken uygulama icin ilk acilis verilerini gonderir.
    /// </summary>
    public void SendInstall()
    {
        // Returns at once; the coroutine then runs across frames on _object.
        _object.StartCoroutine(ISendInstall());
    }
    IEnumerator ISendInstall()
    {
        // Fields are added in a fixed order, and every form built in this class ends with the
        // field last.
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        formData.Add(new MultipartFormDataSectionX("p", proc_SendInstall));
        formData.Add(new MultipartFormDataSectionX("app", _app));
        formData.Add(new MultipartFormDataSectionX("appVersion", _appVersion));
        formData.Add(new MultipartFormDataSectionX("appName", _appName));
        formData.Add(new MultipartFormDataSectionX("platform", _platform));
        formData.Add(new MultipartFormDataSectionX("platformVersion", _platformVersion));
        formData.Add(new MultipartFormDataSectionX("deviceID", _deviceID));
        formData.Add(new MultipartFormDataSectionX("deviceName", _deviceName));
        formData.Add(new MultipartFormDataSectionX("deviceModel", _deviceModel));
        formData.Add(new MultipartFormDataSectionX("deviceLanguage", _deviceLanguage));

        formData.Add(new MultipartFormDataSectionX("last", "last"));

        // Post with a list of sections builds a multipart/form-data body.
        UnityWebRequest www = UnityWebRequest.Post(jalnebex_webAddress, formData);
        www.SetRequestHeader("classVersion",ClassVersion.ToString());
        // Suspends the coroutine until the request finishes.
        yield return www.Send();

        if (!www.isError)
        {
            try
            {
                // Xml Serileştirici tanımlandı.
                XmlSerializer x = new XmlSerializer(typeof(XRequestResult));
                // Stream verisi kullanılarak XML serileştiricisi çalıştırılır.
                XRequestResult _myobject = x.Deserialize(XmlReader.Create(new StringReader(www.downloadHandler.text), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })) as XRequestResult;

                // Only result code 1 records the install. Any other code is logged but leaves
                // PlayerPrefs unchanged, so checkSendInstall stays false and the next SendProc
                // sends the install again.
                if (_myobject.Resultcode == 1)
                {
                    PlayerPrefs.SetString(proc_SendInstall, _appVersion);
                }
                Debug.Log("JALNEBEX Request Successfully. ( Result Code : " + _myobject.Resultcode + " )");
            }
            catch (System.Exception) { }
        }
        else
        {
            // On a failed request, only the error text is logged and PlayerPrefs is not touched.
            Debug.Log("JALNEBEX Request Error : " + www.error);
        }
    }

    /// <summary>
    /// JALNEBEXProc class object oturum suresi icerisinde sadece bir kez gonderilmesi gereken uygulama icin ilk acilis verilerini asenkorn olarak gonderir.
    /// </summary>
    public void SendInstallAsync()
    {
        // Uses the same fields and order as ISendInstall, but built and sent within this call.
        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        formData.Add(new MultipartFormDataSectionX("p", proc_SendInstall));
        formData.Add(new MultipartFormDataSectionX("app", _app));
        formData.Add(new MultipartFormDataSectionX("appVersion", _appVersion));
        formData.Add(new MultipartFormDataSectionX("appName", _appName));
        formData.Add(new MultipartFormDataSectionX("platform", _platform));
        formData.Add(new MultipartFormDataSectionX("platformVersion", _platformVersion));
        formData.Add(new MultipartFormDataSectionX("deviceID", _deviceID));
        formData.Add(new MultipartFormDataSectionX("deviceName", _deviceName));
        formData.Add(new MultipartFormDataSectionX("deviceModel", _deviceModel));
        formData.Add(new MultipartFormDataSectionX("deviceLanguage", _deviceLanguage));
        formData.Add(new MultipartFormDataSectionX("last", "last"));

        UnityWebRequest www = UnityWebRequest.Post(jalnebex_webAddress, formData);
        www.SetRequestHeader("classVersion", ClassVersion.ToString());
        // Send only starts the request; the loop after it spins until isDone, so this method
        // returns only after the response has arrived.
        var requestAsync = www.Send();

        while (!requestAsync.isDone) ;

        if (!www.isError)
        {
            try
            {
                // Xml Serileştirici tanımlandı.
                XmlSerializer x = new XmlSerializer(typeof(XRequestResult));
                // Stream verisi kullanılarak XML serileştiricisi çalıştırılır.
                XRequestResult _myobject = x.Deserialize(XmlReader.Create(new StringReader(www.downloadHandler.text), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })) as XRequestResult;

                if (_myobject.Resultcode == 1)
                {
                    // The PlayerPrefs write is handed to WTimer.AddAction as a callback instead of
                    // being made inline.
                    WTimer.AddAction(()=> {
                        PlayerPrefs.SetString(proc_SendInstall, _appVersion);
                    });
                    
                }
                Debug.Log("JALNEBEX INSTALL Successfully. ( Result Code : " + _myobject.Resultcode + " )");
            }
            catch (System.Exception ex) { Debug.Log("SendInstallAsync : "+ex.Message); }
        }
        else
        {
            Debug.Log("JALNEBEX Request Error : " + www.error);
        }
    }

    /// <summary>
    /// JALNEBEXProc classdan olusturulmus ya da miras yolu ile devam ettirilmis class nesnesi icin istenilen bir islem sonucunu analiz edilmek uzere gonderir.
    /// </summary>
    /// <param name="procType">JALNEBEX Proc enum grubundan gonderilmesi arzu edilen islemin secimi</param>
    /// <param name="par1">JALNEBEX Proc Page Parameter : olayi sinirlandirmak amaciyla 1 (varsa acilan seviye no vs...)</param>
    /// <param name="par2">JALNEBEX Proc Page Parameter : olayi sinirlandirmak amaciyla 2 (varsa bir ekrana pozisyonel bilgiler, interval no, comboid vs...)</param>
    public void SendProc(EProcType procType ,string par1 = "", string par2 = "")
    {
        // Returns at once; a coroutine on _object sends the report.
        _object.StartCoroutine(ISendProc(procType, par1, par2));
    }
    IEnumerator ISendProc(EProcType procType, string par1, string par2)
    {
        // If this version's install is not yet acknowledged, the install report runs to completion
        // first. The event is posted afterwards whether or not that report succeeded.
        if (!checkSendInstall())
        {
            yield return ISendInstall();
        }

        // Null parameters are sent as empty strings.
        if (par1 == null)
            par1 = string.Empty;
        
        if (par2==null)
            par2 = string.Empty;

        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        // Field p uses Unity's own MultipartFormDataSection, while every other field uses
        // MultipartFormDataSectionX.
        formData.Add(new UnityEngine.Networking.MultipartFormDataSection("p",proc_SendProcess));
        formData.Add(new MultipartFormDataSectionX("deviceID", _deviceID));
        formData.Add(new MultipartFormDataSectionX("app", _app));
        formData.Add(new MultipartFormDataSectionX("appVersion", _appVersion));
        formData.Add(new MultipartFormDataSectionX("appName", _appName));
        // proc carries the Description text; for example, EProcType.WatchADS sends "WatchADS".
        formData.Add(new MultipartFormDataSectionX("proc", GetEnumDescription(procType)));
        formData.Add(new MultipartFormDataSectionX("par1", par1));
        formData.Add(new MultipartFormDataSectionX("par2", par2));
        formData.Add(new MultipartFormDataSectionX("last", "last"));
        
        UnityWebRequest www = UnityWebRequest.Post(jalnebex_webAddress, formData);
        www.SetRequestHeader("classVersion", ClassVersion.ToString());
        yield return www.Send();

        if (!www.isError)
        {
            try
            {
                // Xml Serileştirici tanımlandı.
                XmlSerializer x = new XmlSerializer(typeof(XRequestResult));
                // Stream verisi kullanılarak XML serileştiricisi çalıştırılır.
                XRequestResult _myobject = x.Deserialize(XmlReader.Create(new StringReader(www.downloadHandler.text), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })) as XRequestResult;

                // A reply that fails to parse skips this log, because the catch below discards the
                // exception.
                Debug.Log("JALNEBEX PROC [" + procType.ToString() + " - "+ par1 + " - "+ par2 + "]. ( Result Code : " + _myobject.Resultcode + " )");
            }
            catch (System.Exception ){}
        }
        else
        {
            Debug.Log("JALNEBEX Proc Request Error : " + www.error);
        }
    }

    /// <summary>
    /// JALNEBEXProc classdan olusturulmus ya da miras yolu ile devam ettirilmis class nesnesi icin istenilen bir islem sonucunu analiz edilmek uzere asenkorn olarak gonderir.
    /// </summary>
    /// <param name="procType">JALNEBEX Proc enum grubundan gonderilmesi arzu edilen islemin secimi</param>
    /// <param name="par1">JALNEBEX Proc Page Parameter : olayi sinirlandirmak amaciyla 1 (varsa acilan seviye no vs...)</param>
    /// <param name="par2">JALNEBEX Proc Page Parameter : olayi sinirlandirmak amaciyla 2 (varsa bir ekrana pozisyonel bilgiler, interval no, comboid vs...)</param>
    public void SendProcASync(EProcType procType, string par1 = "", string par2 = "")
    {
        // Unlike ISendProc, this method neither checks nor sends the install report first.
        if (par1 == null)
            par1 = string.Empty;

        if (par2 == null)
            par2 = string.Empty;

        List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
        formData.Add(new UnityEngine.Networking.MultipartFormDataSection("p", proc_SendProcess));
        formData.Add(new MultipartFormDataSectionX("deviceID", _deviceID));
        formData.Add(new MultipartFormDataSectionX("app", _app));
        formData.Add(new MultipartFormDataSectionX("appVersion", _appVersion));
        formData.Add(new MultipartFormDataSectionX("appName", _appName));
        formData.Add(new MultipartFormDataSectionX("proc", GetEnumDescription(procType)));
        formData.Add(new MultipartFormDataSectionX("par1", par1));
        formData.Add(new MultipartFormDataSectionX("par2", par2));
        formData.Add(new MultipartFormDataSectionX("last", "last"));

        UnityWebRequest www = UnityWebRequest.Post(jalnebex_webAddress, formData);
        www.SetRequestHeader("classVersion", ClassVersion.ToString());
        // As in SendInstallAsync, the loop after Send waits in place until the request completes.
        var requestAsync = www.Send();

        while (!requestAsync.isDone) ;

        if (!www.isError)
        {
            try
            {
                // Xml Serileştirici tanımlandı.
                XmlSerializer x = new XmlSerializer(typeof(XRequestResult));
                // Stream verisi kullanılarak XML serileştiricisi çalıştırılır.
                XRequestResult _myobject = x.Deserialize(XmlReader.Create(new StringReader(www.downloadHandler.text), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })) as XRequestResult;

                Debug.Log("JALNEBEX PROC [" + procType.ToString() + " - " + par1 + " - " + par2 + "]. ( Result Code : " + _myobject.Resultcode + " )");
            }
            catch (System.Exception) { }
        }
        else
        {
            Debug.Log("JALNEBEX Proc Request Error : " + www.error);
        }
    }

    /// <summary>
    /// methoda gonderilen Enum degerinin atanmis description degerini return eder.
    /// </summary>
    /// <param name="value">Enum Type</param>
    public static string GetEnumDescription(System.Enum value)
    {
        // Looks up the enum member's field by its name and returns its first DescriptionAttribute
        // text. For example, EProcType.FinishLevel gives "FinishLevel". An undefined value such as
        // (EProcType)42 has the name "42", GetField returns null, and the next line throws.
        System.Reflection.FieldInfo fi = value.GetType().GetField(value.ToString());
        System.ComponentModel.DescriptionAttribute[] attributes = (System.ComponentModel.DescriptionAttribute[])fi.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
        // A member without the attribute falls back to its name.
        if (attributes != null && attributes.Length > 0)
            return attributes[0].Description;
        else return value.ToString();
    }
}

/// <summary>
/// SendProc puts the Description text, not the member name, into the proc field, so renaming a
/// member keeps the sent value unless its attribute is changed too.
/// </summary>
public enum EProcType
{
    [System.ComponentModel.Description("OpenApplication")]
    OpenApplication,
    [System.ComponentModel.Description("OpenLevel")]
    OpenLevel,
    [System.ComponentModel.Description("WatchADS")]
    WatchADS,
    [System.ComponentModel.Description("FinishLevel")]
    FinishLevel,
    [System.ComponentModel.Description("UnsuccessfulLevel")]
    UnsuccessfulLevel,
    [System.ComponentModel.Description("ExitApplication")]
    ExitApplication,
     [System.ComponentModel.Description("Exception")]
    Exception
}

/// <summary>
/// Maps the XML reply element result, with children resultcode, resultparam1, resultparam2 and
/// message; only Resultcode is read in this class.
/// </summary>
[XmlRoot(ElementName = "result")]
public class XRequestResult
{
    /// <summary>
    /// A resultcode that is not an integer makes Deserialize throw, and a missing one leaves
    /// Resultcode at 0.
    /// </summary>
    [XmlElement(ElementName = "resultcode")]
    public int Resultcode { get; set; }
    [XmlElement(ElementName = "resultparam1")]
    public string Resultparam1 { get; set; }
    [XmlElement(ElementName = "resultparam2")]
    public string Resultparam2 { get; set; }
    [XmlElement(ElementName = "message")]
    public string Message { get; set; }
}
