using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

class Program
{
    private const string FleetSecret = "__FLEET_SECRET__";

    [STAThread]
    static int Main()
    {
        string tempDir = Path.Combine(Path.GetTempPath(), "install-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        Directory.CreateDirectory(tempDir);
        string msiPath = Path.Combine(tempDir, "installer.msi");

        try
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("installer.msi"))
            using (FileStream fileStream = File.Create(msiPath))
            {
                // A missing resource gives a null stream, so this throws and reaches the catch,
                // which returns -1.
                stream.CopyTo(fileStream);
            }

            Process process = Process.Start(new ProcessStartInfo
            {
                FileName = "msiexec.exe",
                Arguments = $"/i \"{msiPath}\" FLEET_SECRET=\"{FleetSecret}\" /quiet /qn /norestart",
                UseShellExecute = false,
                CreateNoWindow = true
            });
            // Waiting lets the exit code be read and keeps the finally block from deleting the
            // package while msiexec still uses it.
            process.WaitForExit();

            // 3010 and 1641 are Windows Installer success codes that call for a reboot, so they
            // count as installed.
            if (process.ExitCode == 0 || process.ExitCode == 3010 || process.ExitCode == 1641)
            {
                string extraMsg = (process.ExitCode == 3010 || process.ExitCode == 1641)
                    ? "\n\nSe requiere reiniciar el equipo para completar la instalación."
                    : "";

                MessageBox.Show(
                    $"El agente se instaló correctamente.{extraMsg}",
                    "Instalador",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show(
                    "La instalación falló.\nCódigo de error: " + process.ExitCode,
                    "Instalador",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }

            return process.ExitCode;
        }
        catch (Exception ex)
        {
            MessageBox.Show(
                "Error inesperado durante la instalación:\n" + ex.Message,
                "Instalador",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
            return -1;
        }
        finally
        {
            // Cleanup failures are swallowed so they never replace the installer's exit code.
            try { Directory.Delete(tempDir, true); } catch { }
        }
    }
}
