// Does the part of the Delphi client of Kactus: creates KSoIndicBD.KSoIndic as its remote data module.
// Usage: dotnet run --project example -- net.tcp://localhost:8523/ KSoIndicWCF usuario
using System;
using System.Text;
using KSoIndicBD;

// Disposing at the end of this block closes the session on the server.
using (KSoIndic kso = new KSoIndic())
{
    // The arguments are the server address, the service name and the user, in that order, and all
    // three are required.
    kso.Set_Appserver(args[0], args[1]);
    int retLogin = kso.ProgramLogin(new object[] { args[2] }, out object dataOut, out string txtError);
    Console.WriteLine("ProgramLogin: " + retLogin + " " + txtError);

    object ownerData = null;
    kso.AS_ApplyUpdates("Empleados", "1;" + args[2], 0, out int errorCount, ref ownerData);
    Console.WriteLine("AS_ApplyUpdates: ErrorCount " + errorCount);

    object parametros = DBNull.Value;
    object registros = kso.AS_GetRecords("Empleados", -1, out int recsOut, 0, null, ref parametros, ref ownerData);
    // The cast expects the records as a byte array; the test server sends them as UTF-8 text, one
    // record per line.
    Console.WriteLine("AS_GetRecords: " + recsOut + " registros\n" + Encoding.UTF8.GetString((byte[])registros));

    Console.WriteLine("BuscarFechaServidor: " + kso.BuscarFechaServidor());
}
