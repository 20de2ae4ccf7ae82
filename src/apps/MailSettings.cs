namespace apps
{
    /// <summary>
    /// Where the pages send their mail: filled at start from the "Smtp" settings (Host, Port).
    /// With no Host set, each page keeps its own SMTP host; port 0 lets MailKit pick the port.
    /// </summary>
    public static class MailSettings
    {
        public static string Host { get; set; }
        public static int Port { get; set; }
    }
}
