<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="_Default.aspx.cs" Inherits="SilverlightControlToolkit.SampleWebSite._Default" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Silverlight control toolkit sample</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="host"></div>
        <script type="text/javascript">
            Sys.Application.add_init(function() {
                $create(SilverlightControlToolkit.SampleScripts.SampleManager, {"width": 640, "height": 480, "xamlPath": "Scene.xaml"}, null, null, $get("host"));
            });
        </script>
    </form>
</body>
</html>
