<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Scrolling.aspx.cs" Inherits="SilverlightControlToolkit.SampleWebSite.Scrolling" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Silverlight control toolkit scrolling</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="host"></div>
        <script type="text/javascript">
            Sys.Application.add_init(function() {
                $create(SilverlightControlToolkit.SampleScripts.SampleScrolling, {"width": 400, "height": 300, "xamlPath": "Scrolling.xaml"}, null, null, $get("host"));
            });
        </script>
    </form>
</body>
</html>
