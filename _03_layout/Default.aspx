<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="_03_layout._Default" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>03 Layout</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="host"></div>
        <input type="button" value="Cancel 60 high" onclick="layoutMgr.ChangeCancelBtnSize(60)" />
        <input type="button" value="Stack panel 300 wide" onclick="layoutMgr.ChangeStackPanelSize(300)" />
        <input type="button" value="Random tag sizes" onclick="layoutMgr.RandomTagSizes()" />
        <script type="text/javascript">
            var layoutMgr;
            Sys.Application.add_init(function() {
                layoutMgr = $create(Scripts03.LayoutMgr, {"width": 600, "height": 400, "xamlPath": "Scene.xaml"}, null, null, $get("host"));
            });
        </script>
    </form>
</body>
</html>
