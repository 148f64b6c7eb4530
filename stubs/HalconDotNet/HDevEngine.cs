// Stand-in for the Halcon library's .NET layer (HalconDotNet): the HDevelop engine, which runs
// procedures of HDevelop programs. The engine is not there: a program is held by its file and a
// procedure by its name, but executing a call fails with the engine's exception, and a call has no
// outputs.
using System;
using System.IO;

namespace HalconDotNet
{
    /// <summary>The HDevelop engine failed.</summary>
    public class HDevEngineException : HalconException
    {
        public HDevEngineException(string message) : base(message)
        {
        }
    }

    public class HDevEngine : IDisposable
    {
        private string mProcedurePath;
        private HDevOpMultiWindowImpl mHDevOperators;

        /// <summary>Where external procedures would be looked for.</summary>
        public void SetProcedurePath(string path)
        {
            mProcedurePath = path;
        }

        /// <summary>The windows the operators of procedures would draw into.</summary>
        public void SetHDevOperators(HDevOpMultiWindowImpl implementation)
        {
            mHDevOperators = implementation;
        }

        /// <summary>There is no engine to debug.</summary>
        public void StartDebugServer()
        {
        }

        public void StopDebugServer()
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Lets the operators of a procedure that open and draw windows use the given ones.</summary>
    public class HDevOpMultiWindowImpl
    {
        private readonly HTuple[] mWindowHandles;

        public HDevOpMultiWindowImpl(params HTuple[] windowHandles)
        {
            mWindowHandles = windowHandles;
        }
    }

    public class HDevProgram : IDisposable
    {
        public HDevProgram(string fileName)
        {
            if (!File.Exists(fileName))
                throw new HDevEngineException($"Cannot open program file '{fileName}'");
            FileName = fileName;
        }

        internal string FileName { get; }

        public void Dispose()
        {
        }
    }

    public class HDevProcedure : IDisposable
    {
        public HDevProcedure(HDevProgram program, string procedureName)
        {
            Program = program;
            Name = procedureName;
        }

        internal HDevProgram Program { get; }

        internal string Name { get; }

        public HDevProcedureCall CreateCall() => new HDevProcedureCall(this);

        public void Dispose()
        {
        }
    }

    public class HDevProcedureCall : IDisposable
    {
        private readonly HDevProcedure mProcedure;

        public HDevProcedureCall(HDevProcedure procedure)
        {
            mProcedure = procedure;
        }

        private bool mWaitForDebugConnection;

        /// <summary>Parameters would go to the engine when it runs the procedure.</summary>
        public void SetInputIconicParamObject(string name, HObject iconicObject)
        {
        }

        public void SetInputCtrlParamTuple(string name, HTuple tuple)
        {
        }

        public void SetWaitForDebugConnection(bool wait)
        {
            mWaitForDebugConnection = wait;
        }

        public void Reset()
        {
        }

        public void Execute()
        {
            throw new HDevEngineException($"HDevEngine is not available: procedure '{mProcedure.Name}' of '{mProcedure.Program.FileName}' cannot be executed");
        }

        public HObject GetOutputIconicParamObject(string name) =>
            throw new HDevEngineException($"Procedure '{mProcedure.Name}' was not executed: no output '{name}'");

        public HTuple GetOutputCtrlParamTuple(string name) =>
            throw new HDevEngineException($"Procedure '{mProcedure.Name}' was not executed: no output '{name}'");

        public void Dispose()
        {
        }
    }

    /// <summary>Disposes the temporary objects of a scope in exported HDevelop code; the stand-in makes none.</summary>
    public class HDevDisposeHelper : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
