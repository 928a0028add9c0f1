/*
 * A Behavior that creates a windowless Silverlight control inside its host DOM element when it is
 * initialized. Width, Height and XamlPath are read only in Initialize, so they must be set before
 * it runs. The control is exposed as Plugin, which stays null until then. Load and error notices
 * are routed to virtual methods for subclasses to override.
 */
using Sys;
using Sys.UI;
using System.DHTML;
using System.Silverlight;
using System.Silverlight.Presentation;


namespace GARRITRO
{
public class SLManager : Behavior
{
    private ControlLoadCallback m_loadCallback;
    private ControlErrorCallback m_errorCallback;
    private SilverlightControl m_plugin;
    
    private double m_width;
    private double m_height;    
    private string m_xamlPath;
  
    public SilverlightControl Plugin { get { return m_plugin; } }
 
 
    public SLManager(DOMElement host) : base(host)
    {
    } 
    
    public double Width {
        get { return m_width; }
        set { m_width = value;}
    }
    
    public double Height {
        get { return m_height; }
        set { m_height = value;}
    }
        
        
    public string XamlPath {
        get { return m_xamlPath; }
        set { m_xamlPath = value;}
    }

    public virtual void OnSilverlightLoaded(SilverlightControl slControl, object args)
    {
    }
    
    public virtual void OnSilverlightError(SilverlightControl slControl, ControlError args)
    {
    }
    
    public override void Initialize()
    {
        base.Initialize();
        // The callback delegates are kept in fields, so they stay referenced for as long as this
        // behavior exists.
        m_loadCallback = new ControlLoadCallback(OnSilverlightLoaded);
        m_errorCallback = new ControlErrorCallback(OnSilverlightError);
        var controlParams = new ControlParameters(XamlPath, this.Element);
        controlParams.windowless = true;
        controlParams.style = "width:" + Width + "px; height:" + Height + "px;"; 
        m_plugin = ControlFactory.CreateSilverlight(controlParams, m_loadCallback, m_errorCallback);

    }

}
}
