class H { static void Main(){} }
