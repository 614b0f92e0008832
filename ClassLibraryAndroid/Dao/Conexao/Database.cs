/*
 * Opens an SQLite file in the personal folder and empties its user tables. CriarDatabase must run
 * first, because DeletarTodos uses the connection it opens.
 */
using Microsoft.Data.Sqlite;
using System;
using System.IO;

namespace ClassLibraryAndroid.Dao.Conexao
{
    public class Database
    {
        SqliteConnection conexao;

        public void CriarDatabase(string nome)
        {
            string caminho = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), nome);
            conexao = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = caminho }.ToString());
            conexao.Open();
        }

        // SQLite writes a DELETE for each of its tables.
        public void DeletarTodos()
        {
            // A table named a"b yields DELETE FROM "a""b";, and tables whose names start with
            // sqlite_ are skipped.
            SqliteCommand comando = new SqliteCommand("SELECT group_concat('DELETE FROM \"' || replace(name, '\"', '\"\"') || '\";', '') FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%'", conexao);
            // With no user tables, group_concat gives NULL rather than a string, so no DELETE
            // runs.
            if (comando.ExecuteScalar() is string deletar)
            {
                new SqliteCommand(deletar, conexao).ExecuteNonQuery();
            }
        }
    }
}
