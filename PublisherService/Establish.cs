using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using PublisherService;

/// <summary>
/// RunInstaller(true) makes the installer tools pick up this class when the assembly is installed.
/// </summary>
[RunInstaller(true)]
public class Establish : Installer
{
    private ServiceInstaller service_installer;
    private ServiceProcessInstaller service_process_installer;

    public Establish()
    {
        // Vorbereitung Ereignisanzeige
        if (!EventLog.SourceExists(Firm.PUBLISHER_SERVICE_NAME))
        {
            // an die "Application"-Ereignisanzeige anbinden
            EventLog.CreateEventSource(Firm.PUBLISHER_SERVICE_NAME, "Application");
        }

        // Version ermitteln
        string ServiceExe = Path.Combine(Path.GetDirectoryName(typeof(Establish).Assembly.Location), "PublisherService.exe");
        // The file name is resolved against the folder of this assembly. If the file is not
        // found there, this throws and installation stops.
        FileVersionInfo ServiceExeVersionInfo = FileVersionInfo.GetVersionInfo(ServiceExe);

        // Diensteinstallation vorbereiten
        this.service_installer = new ServiceInstaller();
        this.service_process_installer = new ServiceProcessInstaller();
        // INFO: LocalService über GUI Installation nicht möglich, bzw. wenig sinnvoll!
        this.service_process_installer.Account = ServiceAccount.LocalSystem;
        this.service_installer.ServiceName = Firm.PUBLISHER_SERVICE_NAME;

        this.service_installer.StartType = ServiceStartMode.Automatic;
        this.service_installer.DelayedAutoStart = false;
        // The service control manager starts MongoDB first. This service will not start if that
        // service is missing or fails, and stopping MongoDB also stops this service.
        this.service_installer.ServicesDependedOn = new string[] { "MongoDB" };
        // The file version is part of the display name, so the name shown changes with every build
        // version.
        this.service_installer.DisplayName = Firm.PUBLISHER_SERVICE_DISPLAY_NAME + " " + ServiceExeVersionInfo.FileVersion;
        this.service_installer.Description = $"{Firm.PUBLISHER_SERVICE_DISPLAY_NAME} - liefert Dienstleistungen für Datenbanken, wie zum Beispiel Bekanntmachung und Datensatz-Sperrungen.";

        // Installer zusammenstellen
        Installers.Add(this.service_installer);
        Installers.Add(this.service_process_installer);

    }
}
