global using System;
global using System.Collections;
global using System.Collections.Generic;
global using System.Collections.Specialized;
global using System.IO;
global using System.Linq;
global using System.Runtime.CompilerServices;
