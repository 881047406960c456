using System;
using System.IO;

namespace ProyectoFinalAPI.Services.Logger
{
    public class Log
    {
        public void Error(Exception ex)
        {
            File.AppendAllText("log.txt", $"{DateTime.Now:O} {ex.GetType().FullName}: {ex.Message}{Environment.NewLine}{ex.StackTrace}{Environment.NewLine}");
        }
    }
}
