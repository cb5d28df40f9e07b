/*
 * A command addressed to a client ID, with its string arguments as a list.
 */
using System;
using System.Collections.Generic;

namespace Lorviren.Cloud.Models
{
    public class SpeculumCommand
    {
        public String ClientId { get; set; }
        public String Command { get; set; }
        public List<String> Args { get; set; }
    }
}
