#pragma warning disable 1591

namespace PCVCClientApp.Views
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "17.6.0.251")]
    public class Desc : DescBase
    {
        #line hidden
        public PCVCClientApp.Models.DataModel Model { get; set; }
        public override void Execute()
        {
WriteLiteral("<!DOCTYPE html>\r\n<html");

WriteLiteral(" lang=\"en-US\"");

WriteLiteral(">\r\n<head>\r\n    <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"jquery1.11.3.js\"");

WriteLiteral("></script>\r\n    <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(" src=\"aes.js\"");

WriteLiteral("></script>\r\n    <script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(">\r\n        $(function () {\r\n            var encrypted = \'");

            Write(Model.encrdata);

WriteLiteral("\';\r\n            var key = \'");

            Write(Model.key);

WriteLiteral("\';\r\n            var iv = \'");

            Write(Model.iv);

WriteLiteral("\';\r\n\r\n\r\n            key = CryptoJS.enc.Utf8.parse(key);\r\n            //key is now e" +
"8b7b40e031300000000da247441226a, length=32\r\n            iv = CryptoJS.enc.Utf8.pa" +
"rse(iv);\r\n            //iv is now 987185c4436764b6e27a72f2fffffffd, length=" +
"32\r\n\r\n            // var encrypted = CryptoJS.AES.encrypt(myString, myPasswo" +
"rd, { iv: iv });\r\n           // var decrypted = CryptoJS.AES.decrypt(encrypte" +
"d, key, { iv: iv });\r\n\r\n            var decString1 = CryptoJS.AES.decrypt(en" +
"crypted, key, { iv: iv }).toString(CryptoJS.enc.Utf8);\r\n            decString" +
"1 = CryptoJS.AES.decrypt(decString1, key, { iv: iv }).toString(CryptoJS.enc.Ut" +
"f8);\r\n\r\n            document.getElementById(\"demo0\").innerHTML = encrypted;" +
"\r\n           // document.getElementById(\"demo2\").innerHTML = decrypted;\r\n  " +
"          document.getElementById(\"demo3\").innerHTML = decString1;//decrypted." +
"toString(CryptoJS.enc.Utf8);\r\n          \r\n            home.getdata(decString" +
"1);\r\n        });\r\n    </script>\r\n    <title></title>\r\n</head>\r\n<body>\r" +
"\n    <strong><label>Original String:</label></strong>\r\n    <label");

WriteLiteral(" id=\"demo0\"");

WriteLiteral("></label>\r\n\r\n\r\n    <br>\r\n    <br>\r\n\r\n    <strong><label>Decrypted" +
":</label></strong>\r\n    <label");

WriteLiteral(" id=\"demo2\"");

WriteLiteral("></label>\r\n\r\n    <br>\r\n    <br>\r\n\r\n    <strong><label>String after De" +
"cryption:</label></strong>\r\n    <label");

WriteLiteral(" id=\"demo3\"");

WriteLiteral("></label>\r\n\r\n\r\n\r\n</body>\r\n</html>\r\n\r\n");

        }
    }
}
#pragma warning restore 1591
