using System; using System.IO; using TalvoTor; using Xunit; using Xunit.Abstractions;
namespace Sonolab.Tests {
[Collection("Instrument")]
public class Dbg { ITestOutputHelper o; SimInstrument s; public Dbg(SimInstrument s, ITestOutputHelper o){this.s=s;this.o=o;}
 [Fact] public void D() {
   var m = TestMethods.Full(TestMethods.UniqueName("Dbg")); m.WriteToFile();
   var b = XmlMethod.CreateFromFile(m.FullName);
   o.WriteLine(File.ReadAllText(m.FullName));
   foreach (var p in typeof(XmlMethod).GetProperties()) { try { var a=p.GetValue(m); var c=p.GetValue(b); if (!Equals(a,c)) o.WriteLine(p.Name+": "+a+" | "+c);} catch{} }
   o.WriteLine("steps eq " + m.GroupSteps.Equals(b.GroupSteps));
   for (int i=0;i<4;i++) o.WriteLine(i+" "+m.Steps[i].Equals(b.Steps[i]) + " " + m.Steps[i].Name+"|"+b.Steps[i].Name+" "+m.Steps[i].Duration+"|"+b.Steps[i].Duration+" "+m.Steps[i].Iterations+"|"+b.Steps[i].Iterations);
 } } }
