<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="_04_Scrolling._Default" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>04 Scrolling</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="host"></div>
        <script type="text/javascript">
            Sys.Application.add_init(function() {
                $create(Scripts04.ScrollMgr, {"width": 400, "height": 300, "xamlPath": "Scene.xaml"}, null, null, $get("host"));
            });
        </script>
    </form>
</body>
</html>
